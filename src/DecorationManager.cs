/*
 * Runs a decorating mode for floor textures and saves the chosen textures. StartDecorating pauses
 * the game and opens a pooled change panel for each FloorTextureChanger in an unlocked office.
 * StopDecorating, reached from the toggle or the cancel button, closes those panels and resumes.
 * Save and Load store the changers' current indexes as one list under floorIndexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beans;
using ToolBox.Serialization;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class DecorationManager : SingletonBehaviour<DecorationManager>
{
    public int unlockedFloorCnt;
    public Toggle toggle;
    
    private List<FloorTextureChangeUI> _changeUis = new();
    
    private bool _isDecorating;
    public bool isDecorating => _isDecorating;
    
    public void Save()
    {
        var indexes = FindObjectsByType<FloorTextureChanger>(FindObjectsSortMode.None)
            .Select(x => x.currentIndex).ToList();
        DataSerializer.Save("floorIndexes", indexes);
    }

    public void Load()
    {
        var changers = FindObjectsByType<FloorTextureChanger>(FindObjectsSortMode.None);
        var indexes = DataSerializer.Load("floorIndexes", new List<int>());
        // Indexes are matched to changers by position, so both calls must find the changers in the
        // same order; a count mismatch leaves every changer unchanged.
        if (changers.Length != indexes.Count) return;
        
        for (var index = 0; index < changers.Length; index++)
        {
            changers[index].SetIndex(indexes[index]);
        }
    }

    void Start()
    {
        unlockedFloorCnt = Util.GetInt("floorCnt", 2);
    }

    public void Toggle()
    {
        if (_isDecorating)
        {
            StopDecorating();
                return;
        }
        StartDecorating();
    }

    public void StartDecorating()
    {
        UIManager.singleton.ClearShowing(true);
        GameManager.singleton.PauseGame();
        
        foreach (var changer in FindObjectsByType<FloorTextureChanger>(FindObjectsSortMode.None))
        {
            // The OfficeUnlocker is read two levels above each changer; only unlocked offices get
            // a panel.
            if (changer.transform.parent.parent.GetComponent<OfficeUnlocker>().unlocked)
            {
                var ui = ObjectPooler.SharedInstance.GetPooledObject(2).GetComponent<FloorTextureChangeUI>();
                ui.Init(changer);
                _changeUis.Add(ui);
            }
        }

        CancelButton.singleton.Show(StopDecorating);
        
        _isDecorating = true;
    }

    public void StopDecorating()
    {
        // Returns early, so a second call from the cancel button or the toggle does nothing.
        if (!_isDecorating) return;
        
        GameManager.singleton.ResumeGame();
        // Resets the toggle without firing its change callbacks.
        toggle.SetIsOnWithoutNotify(false);
        foreach (var changeUi in _changeUis)
        {
            changeUi.Close();
        }
        _changeUis.Clear();
        CancelButton.singleton.Hide();
        _isDecorating = false;
    }
}
