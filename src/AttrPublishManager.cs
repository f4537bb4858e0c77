/*
 * Announces each phone attribute in the news on the day its release date arrives. Start uses
 * reflection to gather every AttrItem list field of each MobileAttr asset into one list. It sorts
 * that list by startTime, then subscribes OnDayPassed. A cursor walks the list forward only, so
 * each item is announced at most once.
 */
using System.Collections.Generic;
using System.Linq;
using Beans;
using UnityEngine;

public class AttrPublishManager : MonoBehaviour
{
    public ScriptableObjects.MobileAttr[] mobileAttrs;
    private List<AttrItem> _allAttrItems = new ();
    private int _currentIndex;

    private void Start()
    {
        foreach (var mobileAttr in mobileAttrs)
        {
            var mobileAttrType = mobileAttr.GetType();
            var fields = mobileAttrType.GetFields();
            var attrItemsList = Util.GetListOfType<List<AttrItem>>(mobileAttr, fields);
            foreach (var attrItemList in attrItemsList)
            {
                foreach (var attrItem in attrItemList)
                {
                    _allAttrItems.Add(attrItem);
                }
            }
        }

        _allAttrItems.Sort((a, b) => a.startTime.CompareTo(b.startTime));
        GameManager.singleton.onDayPassed += OnDayPassed;
    }

    private void OnDayPassed()
    {
        // Items dated before today are skipped without news, e.g. those already past when the
        // session starts.
        while (_currentIndex < _allAttrItems.Count && 
               Util.ParseIntDate(_allAttrItems[_currentIndex].startTime).Date < GameManager.singleton.currentTime.Date)
        {
            _currentIndex++;
        }

        if (_currentIndex >= _allAttrItems.Count)
        {
            return;
        }
        
        // Announces every item dated today, since several items may share a day.
        while (_currentIndex < _allAttrItems.Count &&
               Util.ParseIntDate(_allAttrItems[_currentIndex].startTime).Date == GameManager.singleton.currentTime)
        {
            var attrTypeStr = TranslationManager.attrNamesByType[(int)_allAttrItems[_currentIndex].type];
            NewsManager.singleton.Show(Util.Loc("newOfficialRelease", attrTypeStr, _allAttrItems[_currentIndex].name), false);
            _currentIndex++;
        }
    }

    private void OnDestroy()
    {
        GameManager.singleton.onDayPassed -= OnDayPassed;
    }
}
