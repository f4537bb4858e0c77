/*
 * Keeps a box collider sized to a RoundnessShaper's width, height and front roundness, checking
 * about every 0.1 seconds. The resize is skipped when nothing has changed beyond small tolerances.
 * It also copies the shaper's active state onto the collider's enabled flag every frame.
 */
using UnityEngine;

public class RoundnessCollider : MonoBehaviour {
    public BoxCollider boxCollider;
    public RoundnessShaper roundnessShaper;

    /// <summary>
    /// The Start values are the baseline that later sizes are scaled from, so the shaper's size at
    /// Start counts as the collider's original size.
    /// </summary>
    private Vector2 _startSize;
    private Vector3 _startBoxSize;
    private float _startRoundness;
    private Vector2 _lastSize;
    private float _lastRoundness;
    private float _interval = 0.1f;

    private void Start() {
        _startSize = new Vector2(roundnessShaper.width, roundnessShaper.height);
        _startRoundness = roundnessShaper.frontRoundness;
        _startBoxSize = boxCollider.size;
    }

    private void Update() {
        _interval -= Time.deltaTime;
        if (_interval <= 0f) {
            _interval = 0.1f;
            if (_lastSize.RoughEquals(new Vector2(roundnessShaper.width, roundnessShaper.height), 0.1f) &&
                _lastRoundness.RoughEquals(roundnessShaper.frontRoundness, 0.0001f)) {
                return;
            }

            _lastSize = new Vector2(roundnessShaper.width, roundnessShaper.height);
            _lastRoundness = roundnessShaper.frontRoundness;

            var rx = _lastSize.x / _startSize.x;
            var ry = _lastSize.y / _startSize.y;
            var size = new Vector3(_startBoxSize.x * rx, _startBoxSize.y * ry, _startBoxSize.z);
            // Roundness 0 keeps the full size and roundness 1 shrinks it to 80%; for example, 0.5
            // gives a factor of 0.9.
            size *= (1 - _lastRoundness) * 0.2f + 0.8f;
            boxCollider.size = size;
        }

        // This check sits outside the throttled block, so it runs every frame.
        if (roundnessShaper.isActiveAndEnabled != boxCollider.enabled) {
            boxCollider.enabled = roundnessShaper.isActiveAndEnabled;
        }
    }
}
