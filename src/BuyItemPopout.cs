/*
 * Purchase popup where a slider and a text field both pick a quantity, and a label shows its total
 * price. Typing updates the slider, and the slider's change event writes the rounded count back to
 * the text field and recomputes the fee. Show caps the slider at what the current money can
 * afford.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuyItemPopout : MonoBehaviour
{
    public static BuyItemPopout singleton;
    public Slider slider;
    public TMP_InputField input;
    public TextMeshProUGUI fee;
    public Beans.AttrItem attrItem;

    private int cnt;

    private void Awake()
    {
        singleton = this;
        slider.onValueChanged.AddListener(OnSlide);
        input.onValueChanged.AddListener(OnInput);
    }

    private void OnDestroy()
    {
        slider.onValueChanged.RemoveListener(OnSlide);
        input.onValueChanged.RemoveListener(OnInput);
    }

    void OnInput(string txt)
    {
        // Text that does not parse is ignored. Setting the slider value clamps it to its range and
        // triggers OnSlide.
        if (int.TryParse(txt, out int count))
        {
            slider.value = count;
        }
    }

    void OnSlide(float val)
    {
        input.text = val.ToString("0");
        cnt = (int)val;
        fee.text = Util.Loc("spendCurrency", cnt * attrItem.price);
    }

    public void Show(Beans.AttrItem newAttrItem)
    {
        Util.Fade(gameObject, 1, 0.2f);
        attrItem = newAttrItem;
        // For example, 1050 money at a price of 100 caps the slider at 10.
        slider.maxValue = Mathf.Floor(GameManager.singleton.currentMoney / attrItem.price);
        // Recomputes the fee for the new item price without moving the slider.
        OnSlide(slider.value);
    }

    public void Hide()
    {
        Util.Fade(gameObject, 0, 0.2f);
    }

    public void Buy()
    {
        // Money is only taken when the player can afford it. For example, 3 at 100 takes 300. The
        // popup closes either way.
        if (GameManager.singleton.currentMoney >= cnt * attrItem.price)
        {
            GameManager.singleton.currentMoney -= (int)(cnt * attrItem.price);
        }

        Hide();
    }
}
