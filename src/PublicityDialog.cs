/*
 * Dialog for buying publicity for a product on sale. The chosen dropdown option indexes
 * publicityFee, the price is taken from the player's money and added to the product's
 * publicityExpense, and the UI closes.
 */
using DG.Tweening;
using UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class PublicityDialog : SingletonBehaviour<PublicityDialog>
{
    public TMP_Dropdown dropdown;
    private SellingProduct sellingProduct;
    public Button startSellingButton;
    public int[] publicityFee;

    protected override void Awake()
    {
        base.Awake();
        // The listener is added once here and removed in OnDestroy, and the object then stays
        // hidden until Open.
        startSellingButton.onClick.AddListener(StartPublicity);
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        startSellingButton.onClick.RemoveListener(StartPublicity);
    }

    public void Open(SellingProduct selling)
    {
        sellingProduct = selling;
        UIManager.singleton.Switch(gameObject, false, true);
    }

    public void StartPublicity()
    {
        // When money falls short, a fixed toast appears and nothing is charged.
        if (GameManager.singleton.currentMoney < publicityFee[dropdown.value])
        {
            Toast.instance.Show("<sprite=0>不够", 3);
            return;
        }

        GameManager.singleton.currentMoney -= publicityFee[dropdown.value];
        sellingProduct.publicityExpense += publicityFee[dropdown.value];
        UIManager.singleton.ClearShowing();
    }
}
