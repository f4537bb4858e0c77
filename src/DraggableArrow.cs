/*
 * Component exposing a Show entry point that takes a Slider2D.
 */
using UI;
using UnityEngine;

public class DraggableArrow : MonoBehaviour
{
    public void Show(Slider2D slider2D)
    {
        
    }
}
