/*
 * Runs a tab strip in which exactly one button is highlighted and its matching content is shown.
 * Buttons come from the inspector or are made at runtime by AddTab. Each click calls SetSelected
 * with its index, which hides or fades out the old tab, shows the new one and raises onTabChanged.
 * A content array shorter than the button list leaves the extra tabs without content.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine.UI;

public class TabButtonManager : MonoBehaviour
{
    public bool disableGameObjectMode = true;
    public Color selectedColor = new Color(0.0f, 0.0f, 0.0f, 0.1f);
    public Color normalColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
    public GameObject buttonPrefab;
    public List<Button> buttons;
    public Button selected;
    public GameObject[] tabContents;
    public int selectedIndex;
    public Action<int> onTabChanged;

    /// <summary>
    /// Editor-only hook: fills the list from child buttons when the component is added or reset.
    /// </summary>
    private void Reset()
    {
        buttons = GetComponentsInChildren<Button>().ToList();
    }

    private void Awake()
    {
        if (buttons.Count > 0)
        {
            for (var i = 0; i < buttons.Count; i++)
            {
                // Copies the loop variable so each listener keeps its own index rather than the
                // final one.
                var index = i;
                buttons[i].onClick.AddListener(() => { SetSelected(index); });
            }

            SetSelected(0);
        }
    }

    public void AddTab(string txt, Sprite icon = null)
    {
        // The new button is parented under this object.
        buttons.Add(Instantiate(buttonPrefab, transform).GetComponent<Button>());
        var btn = buttons.Last();
        btn.GetComponentInChildren<TextMeshProUGUI>().text = txt;
        if (icon)
        {
            // The icon is expected on the Image of the button's second child.
            btn.transform.GetChild(1).GetComponent<Image>().sprite = icon;
        }

        var index = buttons.Count - 1;
        btn.onClick.AddListener(() => { SetSelected(index); });

        // The first tab added selects itself. Later tabs start unhighlighted.
        if (buttons.Count == 1)
        {
            SetSelected(0);
        }
        else
        {
            ChangeColor(btn, normalColor);
        }
    }

    private void ChangeColor(Button button, Color color)
    {
        var col = button.colors;
        col.normalColor = color;
        // Scales every channel, alpha included, e.g. alpha 0.1 → 0.095.
        col.highlightedColor = color * 0.95f;
        button.colors = col;
    }

    public void SetSelected(int index)
    {
        // Null on the very first call, so there is no previous tab to hide.
        if (selected)
        {
            if (tabContents.Length > selectedIndex)
            {
                SetTabActive(selectedIndex, false);
            }

            ChangeColor(selected, normalColor);
        }

        selectedIndex = index;
        selected = buttons[index];
        ChangeColor(selected, selectedColor);
        if (tabContents.Length > index)
        {
            SetTabActive(index, true);
        }

        onTabChanged?.Invoke(index);
    }

    private void SetTabActive(int index, bool active)
    {
        if (tabContents.Length <= index)
        {
            return;
        }

        if (disableGameObjectMode)
        {
            tabContents[index].SetActive(active);
        }
        else
        {
            // Passes a target of 1 or 0 and 0.2 to Fade instead of toggling the object.
            tabContents[index].Fade(active ? 1 : 0, 0.2f);
        }
    }
}
