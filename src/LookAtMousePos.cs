/*
 * During each IK pass it aims the Animator's look-at at the mouse pointer, converting the screen
 * position to canvas space and fixing the target's depth at z = 110.
 */
using UI;
using UnityEngine;

public class LookAtMousePos : MonoBehaviour
{
    public Animator animator;

    private void Reset()
    {
        animator = GetComponent<Animator>();
    }

    private void OnAnimatorIK(int layerIndex)
    {
        animator.SetLookAtWeight(1f);
        Vector3 pos = CanvasManager.singleton.ScreenPosToCanvasPos(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
        pos.z = 110f;
        animator.SetLookAtPosition(pos);
    }
}
