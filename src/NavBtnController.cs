/*
 * Moves the first child's local y to withKeyPos while the keyboard object is active and to
 * noKeyPos otherwise, writing only when Util.RoughEquals with tolerance 0.0001 reports a
 * difference.
 */
using UnityEngine;

public class NavBtnController : MonoBehaviour
{
    public GameObject keyboard;
    public float noKeyPos;
    public float withKeyPos = 0.9f;
    private Transform _selfTrans;

    private void Awake()
    {
        // Awake needs at least one child, or GetChild throws.
        _selfTrans = transform.GetChild(0);
    }

    private void Update()
    {
        if (keyboard.activeSelf && !Util.RoughEquals(_selfTrans.localPosition.y, withKeyPos, 0.0001f))
        {
            Vector3 pos = _selfTrans.localPosition;
            pos.y = withKeyPos;
            _selfTrans.localPosition = pos;
            return;
        }

        if (!keyboard.activeSelf && !Util.RoughEquals(_selfTrans.localPosition.y, noKeyPos, 0.0001f))
        {
            Vector3 pos = _selfTrans.localPosition;
            pos.y = noKeyPos;
            _selfTrans.localPosition = pos;
        }
    }
}
