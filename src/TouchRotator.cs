/*
 * Turns this object by finger drags and spins its parent when idle. Each Update either builds a
 * rotation axis from the screen drag, eases toward a target set by SetTargetRot, or lets the drag
 * axis fade to zero. It then steps back toward startRot after ResetRot, and turns the parent about
 * the down axis while no finger is down. Nothing happens while a DragMoveManager drag is in
 * progress.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Lean.Touch;

public class TouchRotator : MonoBehaviour
{
    public Transform forward;

    public Vector2 xLimit=new Vector2(45,120);
    public bool shouldReset;
    public bool autoRotate=true;
    public float resumeSpeed=30,defaultRotSpeed=60,controlledRotateSpeed=270,maxRotSpeed=360,lerpSpeed=360;
    public LeanFingerFilter fingerFilter;

    private Vector3 _currentAxis, _targetAxis;

    private float _targetRootRotSpd, _currentRootRotSpd;

    public Quaternion startRot;
    private Quaternion _targetRot;
    private bool _hasTarget;
    void Start()
    {
        startRot = transform.rotation;
    }

    public void SetTargetRot(Vector3 euler)
    {
        _hasTarget = true;
        _targetRot = Quaternion.Euler(euler);
    }

    void Update()
    {
        if (DragMoveManager.singleton && DragMoveManager.singleton.currentDragMover && DragMoveManager.singleton.currentDragMover.isDragging)
        {
            return;
        }
        var fingers = fingerFilter.UpdateAndGetFingers();
        var rot = LeanGesture.GetScreenDelta(fingers);

        if (fingers.Count>0 && IsInPhoneRange(fingers[0]))
        {
            if (shouldReset)
            {
                shouldReset = false;
            }
            // The axis is perpendicular both to the drag, taken into world space through forward's
            // rotation, and to forward's facing, so the object rolls under the finger; its length
            // is this frame's angle in degrees, capped by maxRotSpeed.
            _targetAxis = Vector3.Cross(forward.rotation * rot.normalized,forward.forward);
            _targetAxis *= Mathf.Min(rot.magnitude * controlledRotateSpeed, maxRotSpeed) * Time.deltaTime;
            // A touch cancels any pending SetTargetRot target.
            _hasTarget = false;
        }
        else
        {
            _targetAxis = Vector3.zero;
            if (_hasTarget)
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, _targetRot, lerpSpeed*Time.deltaTime);
                if (Util.RoughEquals(transform.rotation, _targetRot,1))
                {
                    _hasTarget = false;
                }

                // While easing to a target, the drag spin, the reset and the parent spin are all
                // skipped for the frame.
                return;
            }
        }
        _currentAxis = Vector3.Lerp(_currentAxis, _targetAxis, lerpSpeed*Time.deltaTime);
        
        if(_currentAxis.sqrMagnitude>0)
            transform.Rotate(_currentAxis.normalized, _currentAxis.magnitude, Space.World);

        if (shouldReset)
        {
            // shouldReset clears once the rotation is close, but this frame still steps toward
            // startRot at resumeSpeed degrees per second.
            if (Util.RoughEquals(transform.rotation, startRot))
            {
                shouldReset = false;
            }
            transform.rotation =
                Quaternion.RotateTowards(transform.rotation, startRot, resumeSpeed*Time.deltaTime);
        }

        _targetRootRotSpd = autoRotate ? defaultRotSpeed : 0;
        _currentRootRotSpd = Mathf.Lerp(_currentRootRotSpd, _targetRootRotSpd, defaultRotSpeed * Time.deltaTime);

        if (_currentRootRotSpd > 0.01f && fingers.Count<=0)
        {
            transform.parent.Rotate(Vector3.down,_currentRootRotSpd*Time.deltaTime);
        }
        
    }

    private bool IsInPhoneRange(LeanFinger finger)
    {
        // A touch counts only if it began off the UI and its start ray hits some collider.
        return !finger.StartedOverGui && Physics.Raycast(finger.GetStartRay());
    } 

    public void ResetRot()
    {
        shouldReset = true;
    }

    public void SetAutoRotate(Toggle toggle)
    {
        autoRotate = toggle.isOn;
    }
}
