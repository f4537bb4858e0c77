/*
 * Shows a phone goal template on the 15th of every fourth month and grants awards when it is
 * claimed. Start waits for textures, subscribes to day changes and generates a phone. The claimed
 * flag is saved.
 */
using System.Collections;
using TMPro;
using UI;
using UnityEngine;

public class PhoneGoalManager : SingletonBehaviour<PhoneGoalManager>
{
	public RandomPhoneGenerator randomPhoneGenerator;
	public GameObject goal;
	public bool gotAward;

	private bool _init;
	
	public void Load()
	{
		gotAward = ToolBox.Serialization.DataSerializer.Load("goalGotAward", false);
		goal.SetActive(!gotAward);
	}

	public void Save()
	{
		ToolBox.Serialization.DataSerializer.Save("goalGotAward", gotAward);
	}
	
	private IEnumerator Start()
	{
		yield return new WaitUntil(() => GameTextureManager.singleton && GameTextureManager.singleton.isReady);
		GameManager.singleton.onDayPassed += OnDayPassed;
		randomPhoneGenerator.Randomize();
		goal.SetActive(false);
	}

	void Update()
	{
		if (CheatController.singleton.activated && Input.GetKeyDown(KeyCode.Alpha2) && goal.activeSelf)
		{
			GetAward();
		}
	}

	private void OnDestroy()
	{
		GameManager.singleton.onDayPassed -= OnDayPassed;
	}

	private void OnDayPassed()
	{
		// The months divisible by 4 are April, August and December.
		if (GameManager.singleton.currentTime.Month % 4 == 0 && GameManager.singleton.currentTime.Day == 15)
		{
			gotAward = false;
			randomPhoneGenerator.Randomize();
			goal.SetActive(true);
			MessageUI.singleton.ShowMessage(Util.Loc("templateAppeared"), 5);
		}
	}

	public void GetAward()
	{
		gotAward = true;
		goal.SetActive(false);
		var now = GameManager.singleton.currentTime;
		// Finds the next goal date. Example: a claim on August 20 moves to September, then on to
		// December 15, while a claim on June 3 lands on August 15.
		if (now.Month % 4 == 0 && now.Day >= 15)
		{
			now = now.AddMonths(1);
		}

		while (now.Month % 4 != 0)
		{
			now = now.AddMonths(1);
		}

		now = new System.DateTime(now.Year, now.Month, 15);
		Dialog.singleton.Show(Util.Loc("congrats"), Util.Loc("congratsAward", now.ToShortDateString()), Util.Loc("getAward"), () =>
		{
			// Passes 3 when the premium flag is set, otherwise 1.
			GameManager.singleton.rougeAward.ShowAwards(true, PhoneSimilarityCalculator.singleton.isPremium ? 3 : 1);
		});
	}
}
