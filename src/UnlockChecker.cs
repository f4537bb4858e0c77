/*
 * On every enable, shows the lock mask unless Util.HasKey reports the key. Optionally, this
 * object's Button is made interactable only when the mask is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockChecker : MonoBehaviour {
    public bool controlButton = true;
    public string key;
    public GameObject lockMask;

    private void OnEnable() {
        var unlocked = Util.HasKey(key);
        lockMask.SetActive(!unlocked);
        if (controlButton && GetComponent<Button>()) {
            GetComponent<Button>().interactable = !lockMask.activeSelf;
        }
    }
}
