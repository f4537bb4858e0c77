/*
 * Lets the player set a discount and its length on a SellingProduct: Open remembers the product,
 * and the start button's MakeDiscount writes both slider values to it and fades the dialog out.
 */
using UI;
using UnityEngine.UI;

public class DiscountDialog : SingletonBehaviour<DiscountDialog>
{
    public Slider discountSlider;
    public Slider daysSlider;

    public Button startSellingButton;

    private SellingProduct sellingProduct;

    protected override void Awake()
    {
        base.Awake();
        startSellingButton.onClick.AddListener(MakeDiscount);
    }

    private void OnDestroy()
    {
        startSellingButton.onClick.RemoveListener(MakeDiscount);
    }

    public void Close()
    {
        Util.Fade(gameObject, 0, 0.2f);
    }

    public void Open(SellingProduct selling)
    {
        sellingProduct = selling;
        Util.Fade(gameObject, 1, 0.2f);
    }

    public void MakeDiscount()
    {
        // The slider works in tenths, so a value of 8 becomes a discount of 0.8; the days value is
        // truncated to int.
        sellingProduct.discount = discountSlider.value / 10f;
        sellingProduct.discountDays = (int)daysSlider.value;
        Close();
    }
}
