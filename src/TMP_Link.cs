/*
 * On click, finds the TMP link under the pointer and opens its ID as a URL.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class TMP_Link : MonoBehaviour, IPointerClickHandler
{
    public TMP_Text text;
    public Camera cam;

    public void OnPointerClick(PointerEventData eventData)
    {
        Vector3 canvasSpacePos = new Vector3(eventData.position.x, eventData.position.y, 0);
        int linkedTextIndex = TMP_TextUtilities.FindIntersectingLink(text, canvasSpacePos, cam);
        // -1 means no link was under the click.
        if (linkedTextIndex == -1)
            return;
        var linkInfo = text.textInfo.linkInfo[linkedTextIndex];
        string link = linkInfo.GetLinkID();
        // Only link IDs containing "www" are opened.
        if (link.Contains("www"))
        {
            Application.OpenURL(link);
        }
    }
}
