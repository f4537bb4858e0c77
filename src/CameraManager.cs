/*
 * Drives the office view rig. rotatePivot pans and yaws over the ground, and the office camera
 * slides along its local Z to zoom. All input is handled in LateUpdate, and only while movement is
 * enabled, both singletons exist and no UI panel is showing. Pans are clamped to the environment's
 * min and max bounds on X and Z. Every camera change hides a 3D button hint that is showing.
 */
using UI;
using UnityEngine;

public class CameraManager : SingletonBehaviour<CameraManager>
{
    public Transform rotatePivot;
    public float moveSpeed;
    public float zoomSpeed = 20f;
    public float rotateSpeed = 45f;
    public Vector2 moveSpeedRange = new Vector2(0.6f, 2.8f);

    public GameObject designCam;
    public GameObject officeCam;
    public Transform officeCamMover;

    private Vector3 _currentVelocity;
    private float _targetZoomDelta;
    private float _currentZoomDelta;
    private Transform _officeCamTransform;
    private bool _canMove = true;

    public Camera canvasCamera;
    public float rotationMultiplier;

    public Transform minBound => EnvironmentManager.singleton.min;
    public Transform maxBound => EnvironmentManager.singleton.max;

    private void Start()
    {
        _officeCamTransform = officeCam.transform;
        // A depth of 1 draws the canvas camera after cameras at lower depth.
        canvasCamera.depth = 1f;
        // A value of 1 for the saved setting flips Q and E yaw direction.
        rotationMultiplier = Util.GetInt("reversedRotating", 0) == 1 ? -1 : 1;
    }

    public void ToDesignCam()
    {
        designCam.SetActive(true);
        officeCam.SetActive(false);
    }

    public void ToOfficeCam()
    {
        designCam.SetActive(false);
        if (officeCam)
        {
            officeCam.SetActive(true);
        }
    }

    public void DisableMovement()
    {
        _canMove = false;
    }

    public void EnableMovement()
    {
        _canMove = true;
    }

    private void LateUpdate()
    {
        if (!_canMove || !GameManager.singleton || !UIManager.singleton || UIManager.singleton.currentShowing.Count > 0)
        {
            return;
        }

        MoveCamera();
        RotateCamera();
        ZoomCamera();
    }

    void ZoomCamera()
    {
        float delta = Input.GetAxis("Mouse ScrollWheel");
        if (delta != 0)
        {
            // Scroll input builds up a target distance instead of moving the camera directly,
            // which gives eased zooming.
            _targetZoomDelta += delta * zoomSpeed;
        }

        if (Mathf.Abs(_targetZoomDelta) >= 0.001f)
        {
            // Zooming further is cancelled once the camera height reaches the min bound, or the
            // max bound in the other direction.
            if (_targetZoomDelta > 0 && _officeCamTransform.position.y <= minBound.position.y)
            {
                _targetZoomDelta = 0;
            }

            if (_targetZoomDelta < 0 && _officeCamTransform.position.y >= maxBound.position.y)
            {
                _targetZoomDelta = 0;
            }

            if (ButtonHint.singleton.isShowing3D)
            {
                ButtonHint.singleton.Hide();
            }
            var prevLocalZoomPos = _officeCamTransform.localPosition;
            // Moves a fraction of the pending distance each frame. For example, a target of 2 with
            // deltaTime 0.02 and zoomSpeed 20 moves 0.8 forward, then decays the target to 1.2.
            _officeCamTransform.localPosition = Vector3.Lerp(prevLocalZoomPos, prevLocalZoomPos + Vector3.forward * _targetZoomDelta,
                Time.deltaTime * zoomSpeed);
            _targetZoomDelta = Mathf.Lerp(_targetZoomDelta, 0, Time.deltaTime * zoomSpeed);
        }
    }

    public void JumpToPos(Vector3 pos)
    {
        // Keeps the pivot's current height and clamps only X and Z.
        pos.y = rotatePivot.position.y;
        var min = minBound.position;
        var max = maxBound.position;
        pos.x = Mathf.Clamp(pos.x, min.x, max.x);
        pos.z = Mathf.Clamp(pos.z, min.z, max.z);
        rotatePivot.position = pos;

        if (ButtonHint.singleton.isShowing3D)
        {
            ButtonHint.singleton.Hide();
        }
    }

    void RotateCamera()
    {
        if (Input.GetKey(KeyCode.Q))
        {
            if (ButtonHint.singleton.isShowing3D)
            {
                ButtonHint.singleton.Hide();
            }

            // Q and E yaw around world up, scaled by rotationMultiplier.
            rotatePivot.transform.Rotate(Vector3.up, -rotateSpeed * Time.deltaTime * rotationMultiplier);
        }

        if (Input.GetKey(KeyCode.E))
        {
            if (ButtonHint.singleton.isShowing3D)
            {
                ButtonHint.singleton.Hide();
            }

            rotatePivot.transform.Rotate(Vector3.up, rotateSpeed * Time.deltaTime * rotationMultiplier);
        }

        if (Input.GetMouseButton(2))
        {
            if (ButtonHint.singleton.isShowing3D)
            {
                ButtonHint.singleton.Hide();
            }

            var xRotation = Input.GetAxis("Mouse X");
            // Middle-drag yaw runs at three times rotateSpeed and ignores rotationMultiplier.
            rotatePivot.transform.Rotate(Vector3.up, xRotation * 3 * rotateSpeed * Time.deltaTime);

            var yRotation = Input.GetAxis("Mouse Y");
            float newRotation = Mathf.Clamp(officeCamMover.transform.localEulerAngles.x + yRotation * 3 * rotateSpeed * Time.deltaTime,
                40, 90);
        }
    }

    void MoveCamera()
    {
        var move = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
        if (Input.GetMouseButton(1))
        {
            // A right-button drag replaces the key axes with the inverted mouse delta, so the
            // ground follows the cursor.
            move = new Vector2(-Input.GetAxis("Mouse X"), -Input.GetAxis("Mouse Y"));
        }

        if (move.sqrMagnitude >= 0.001f)
        {
            if (move.magnitude > 1)
            {
                // Diagonal input is capped at unit length so it is no faster than a single axis.
                move = move.normalized;
            }

            var movement = rotatePivot.right * move.x + rotatePivot.forward * move.y;
            // Flattened so pitching the pivot never moves it vertically.
            movement.y = 0;
            // Pan speed comes from Util.Remap of the camera's local Z, using the depth pair 4 and
            // -24 and the pair moveSpeedRange.
            float speed = moveSpeed * Util.Remap(_officeCamTransform.localPosition.z, 4, -24, moveSpeedRange.x,
                moveSpeedRange.y);

            Vector3 toPosition = rotatePivot.position + movement * (speed * Time.deltaTime);
            if (Input.GetMouseButton(1))
            {
                // Right-drag panning runs at 1.5 times speed.
                toPosition = rotatePivot.position + movement * (speed * 1.5f * Time.deltaTime);
            }

            var min = minBound.position;
            var max = maxBound.position;
            toPosition.x = Mathf.Clamp(toPosition.x, min.x, max.x);
            toPosition.z = Mathf.Clamp(toPosition.z, min.z, max.z);
            rotatePivot.position = toPosition;
            if (ButtonHint.singleton.isShowing3D)
            {
                ButtonHint.singleton.Hide();
            }
        }
    }
}
