/*
 * Finds every List<AttrItem> field on mobileAttr by reflection and sets each item's type to the
 * field's position plus startId. It logs what it visits and writes each list back.
 */
using System.Collections.Generic;
using Beans;
using ScriptableObjects;
using UnityEngine;

public class Temp : MonoBehaviour
{
    public MobileAttr mobileAttr;
    public int startId;

    private void Start()
    {
        var fields = mobileAttr.GetType().GetFields();
        var results = Util.GetListOfType<List<AttrItem>>(mobileAttr, fields);
        for (int i = 0, length = results.Count; i < length; i++)
        {
            for (int j = 0; j < results[i].Count; j++)
            {
                Debug.LogError($"{i} {j} {results[i][j].val}");
                // The item is copied, changed and stored back, which keeps the change if AttrItem
                // is a value type.
                var temp = results[i][j];
                temp.type = (AttrType)(i + startId);
                results[i][j] = temp;
            }

            Debug.LogError(fields[i].FieldType.Name);
            // Writes the changed list back onto the same field.
            fields[i].SetValue(mobileAttr, results[i]);
        }
    }
}
