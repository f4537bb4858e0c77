using TMPro;
using UnityEngine;

public class SandboxUI : MonoBehaviour
{
    public TMP_InputField money;
    public TMP_InputField fanCnt;
    public TMP_InputField refreshTokens;
    public TMP_InputField luckAddition;

    public void Show()
    {
        GameManager.singleton.PauseGame();
        CameraManager.singleton.DisableMovement();
        
        Util.ShowBounced(transform);

        money.text = GameManager.singleton.currentMoney.ToString();
        fanCnt.text = GameManager.singleton.fanCnt.ToString();
        refreshTokens.text = GameManager.singleton.refreshTokens.ToString();
        luckAddition.text = (StatAdditionManager.GetAddition(StatAddition.Stat.Luck) * 100f).ToString();
    }

    public void Hide()
    {
        GameManager.singleton.ResumeGame();
        CameraManager.singleton.EnableMovement();
        
        Util.HideTween(transform, null);
    }

    public void Confirm()
    {
        GameManager.singleton.currentMoney = long.Parse(money.text);
        GameManager.singleton.fanCnt = long.Parse(fanCnt.text);
        GameManager.singleton.refreshTokens = int.Parse(refreshTokens.text);
        StatAdditionManager.SetStat(StatAddition.Stat.Luck, float.Parse(luckAddition.text) / 100f );
        
        Hide();
    }
}
