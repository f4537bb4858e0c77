/*
 * Shows the real-world clock in 12-hour "hh:mm" form, refreshed every five seconds. Each frame it
 * also follows the screen's vertical offset.
 */
using TMPro;
using UnityEngine;

public class TimeText : MonoBehaviour
{
    public PhoneDeformer screen;
    public TMP_Text text;

    private float _yPos;
    private float _cd = 5f;

    private void Start()
    {
        text.text = System.DateTime.Now.ToString("hh:mm");
        _yPos = transform.localPosition.y;
    }

    private void Update()
    {
        // Adds the screen's current offset to the starting height, so the offsets do not add up
        // over frames.
        transform.localPosition = new Vector3(transform.localPosition.x, _yPos + screen.yOffset, transform.localPosition.z);
        _cd -= Time.deltaTime;
        if (_cd <= 0)
        {
            _cd = 5;
            text.text = System.DateTime.Now.ToString("hh:mm");
        }
    }
}
