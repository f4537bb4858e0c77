/*
 * Dialog, marked obsolete, for choosing a factory and a quantity before producing a phone model.
 * Show stores the phone and pauses the game; OnEnable rebuilds the dropdown; dropdown and input
 * changes update the factory and count, and Refresh relabels the button and enables it only when
 * the total cost is affordable. Produce resumes the game and, if affordable, queues production and
 * charges money.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[System.Obsolete]
public class SelectFactoryDialog : SingletonBehaviour<SelectFactoryDialog>
{
    public ScriptableObjects.FactoryAttrs factoryAttrs;
    public TextMeshProUGUI title;
    public TMP_Dropdown factoriesDropdown;
    public TMP_InputField productionCntInput;
    public TextMeshProUGUI buttonText;
    public Button produceButton;

    private int productionCnt;
    private PhoneData phoneToProduce;
    private ScriptableObjects.FactoryData selectedFactory;

    /// <summary>
    /// 生产总花费
    /// </summary>
    private float totalCost => (productionCnt * (phoneToProduce.cost + selectedFactory.price));


    public void Show(PhoneData phoneData)
    {
        gameObject.SetActive(true);
        phoneToProduce = phoneData;
        GameManager.singleton.PauseGame();
        
        Refresh();
    }

    protected override void Awake()
    {
        base.Awake();
        
        produceButton.onClick.AddListener(Produce);
        // Each later activation by Show runs OnEnable, which refills the dropdown.
        gameObject.SetActive(false);
        factoriesDropdown.onValueChanged.AddListener(OnFactorySelected);
        productionCntInput.onValueChanged.AddListener(OnProductionCntUpdated);
    }

    private void OnDestroy()
    {
        produceButton.onClick.RemoveListener(Produce);
        factoriesDropdown.onValueChanged.RemoveListener(OnFactorySelected);
        productionCntInput.onValueChanged.RemoveListener(OnProductionCntUpdated);
    }

    private void OnEnable()
    {
        factoriesDropdown.options.Clear();

        foreach (var data in factoryAttrs.factoryData)
        {
            factoriesDropdown.options.Add(new TMP_Dropdown.OptionData($"{data.name} lv{data.speedVal} ${data.price}"));
        }

        // Each opening starts with the first factory, so factoryData must hold at least one entry.
        selectedFactory = factoryAttrs.factoryData[0];
    }

    public void Produce()
    {
        GameManager.singleton.ResumeGame();

        if (GameManager.singleton.currentMoney>=totalCost)
        {
            // The factory price is folded into the phone's per-unit cost before queuing, so the
            // charge below is productionCnt times that combined cost, floored to whole money.
            phoneToProduce.cost += selectedFactory.price;
            ProductionManager.singleton.AddProduction(selectedFactory, productionCnt, phoneToProduce);
        
            gameObject.SetActive(false);

            GameManager.singleton.currentMoney -= Mathf.FloorToInt(productionCnt * phoneToProduce.cost);
        }
    }

    public void OnFactorySelected(int index)
    {
        selectedFactory = factoryAttrs.factoryData[index];
   
        Refresh();
    }

    public void OnProductionCntUpdated(string txt)
    {
        // The text is read from the field rather than from the argument; unparsable text sets the
        // count to zero, which gives a zero total.
        int.TryParse(productionCntInput.text, out productionCnt);
        Refresh();
    }

    // Init can produce text, produceButton enabled
    public void Refresh()
    {
        // init text
        buttonText.text = Util.Loc("startProduction", totalCost);

        // manage enabled
        produceButton.interactable = (totalCost <= GameManager.singleton.currentMoney);
    }
}
