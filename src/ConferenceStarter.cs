/*
 * Offers the award ceremony once a year: on day 2 of startMonth it shows a dialog whose confirm
 * button starts the ConferenceManager.
 */
using Assets.SimpleLocalization.Scripts;
using Beans;
using UnityEngine;

public class ConferenceStarter : SingletonBehaviour<ConferenceStarter>
{
    public PressConfManager pressConfManager;
    public ConferenceManager conference;
    public int startMonth = 2;

    void Start()
    {
        // Subscribed in Start, so the date check runs after each in-game day.
        GameManager.singleton.onDayPassed += OnDayPassed;
    }

    private void OnDayPassed()
    {
        if (GameManager.singleton.currentTime.Month == startMonth && GameManager.singleton.currentTime.Day == 2)
        {
            // The cancel text and callback are null, so the dialog shows only the join button.
            Dialog.singleton.Show(LocalizationManager.Localize("annualMobileAwards"),
                LocalizationManager.Localize("AttendAnnual"), LocalizationManager.Localize("join"), () =>
                {
                    conference.StartConference();
                }, 
            null, null, true);
        }
    }
}
