/*
 * Keeps an attachment at a fixed offset beyond a deformable phone's edge on one axis. Refresh, run
 * in Awake, records the start position, the gap between the absolute coordinate and a corner's
 * coordinate, and which side of the origin the attachment sits on. Update rebuilds the position
 * from the current corner plus the deformer's side roundness, mirrored by that side sign.
 */
using UnityEngine;

public class PhoneAddonTransformer : MonoBehaviour
{
    public enum Direction
    {
        Horizontal = 0,
        Vertical = 1,
    }

    public PhoneCornerLocator phoneCornerLocator;
    public Direction direction;
    public PhoneDeformer phoneDeformer;
    private Vector3 startPos;
    private float diff;
    private bool _init;
    private float _dir;

    private void Awake()
    {
        Refresh();
    }

    public void Refresh()
    {
        // _init lets Refresh be called again without re-capturing a position Update has already
        // moved.
        if (_init)
            return;
        _init = true;

        startPos = transform.localPosition;
        if (direction == Direction.Vertical)
            diff = Mathf.Abs(startPos.y) - phoneCornerLocator.topLeft.localPosition.y;
        else if (direction == Direction.Horizontal)
            diff = Mathf.Abs(startPos.x) - phoneCornerLocator.bottomRight.localPosition.x;

        if (direction == Direction.Vertical)
            _dir = transform.localPosition.y > 0 ? 1 : -1;
        else if (direction == Direction.Horizontal)
            _dir = transform.localPosition.x > 0 ? 1 : -1;
    }

    private void Update()
    {
        Vector3 pos = startPos;
        if (direction == Direction.Vertical)
            pos.y = (phoneCornerLocator.topLeft.localPosition.y + phoneDeformer.realSideRoundness) * _dir + diff * _dir;
        else if (direction == Direction.Horizontal)
            pos.x = (phoneCornerLocator.topRight.localPosition.x + phoneDeformer.realSideRoundness) * _dir + diff * _dir;

        transform.localPosition = pos;
    }
}
