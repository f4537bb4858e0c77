/*
 * Fades every renderer in meshRenderers toward a target opacity by writing the _DitherThreshold
 * shader value through one shared property block each frame until it arrives. ForceToggle latches
 * a hidden state that makes Show do nothing until ForceToggle(true); Hide ignores that latch.
 */
using System.Collections.Generic;
using UnityEngine;

public class HideTrigger : MonoBehaviour
{
	private static readonly int Opacity = Shader.PropertyToID("_DitherThreshold");
	
	public List<MeshRenderer> meshRenderers;
	private MaterialPropertyBlock _materialPropertyBlock;
	public float fadeSpeed = 2f;
	
	private float _targetOpacity = 1f;
	private float _currentOpacity = 1f;
	private bool _isForceHided;

	private void Awake()
	{
		_materialPropertyBlock = new MaterialPropertyBlock();
	}

	private void Update()
	{
		// Only while more than 0.0001 from the target does it step and push the block, so a
		// settled fade costs nothing per frame.
		if (Mathf.Abs(_currentOpacity - _targetOpacity) > 0.0001f)
		{
			// MoveTowards moves at most fadeSpeed per second and never overshoots; at fadeSpeed 2,
			// fading from 1 to 0.1 takes 0.45 s.
			_currentOpacity = Mathf.MoveTowards(_currentOpacity, _targetOpacity, Time.deltaTime * fadeSpeed);

			_materialPropertyBlock.SetFloat(Opacity, _currentOpacity);
			
			foreach (var meshRenderer in meshRenderers)
			{
				meshRenderer.SetPropertyBlock(_materialPropertyBlock);
			}
		}
	}

	public void Show()
	{
		if (_isForceHided) return;
		_targetOpacity = 1;
	}
	
	public void Hide(float opacity)
	{
		_targetOpacity = opacity;
	}

	public void ForceToggle(bool display)
	{
		_targetOpacity = display ? 1 : 0.1f;
		_isForceHided = !display;
	}
}
