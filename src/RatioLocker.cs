/*
 * Fits the attached camera's viewport to 16:9 by shrinking and centring its rect, at Awake and on
 * every Refresh.
 */
using UnityEngine;

public class RatioLocker : MonoBehaviour
{
	protected void Awake()
	{
		Refresh();
	}

	public void Refresh()
	{
		// ロックするアスペクト比はここ
		float aspect = 16f / 9f;

		// 現在のアスペクト比から、比率を算出
		float scale = (Screen.width / (float)Screen.height) / aspect;
		Camera camera = GetComponent<Camera>();

		// A 4:3 screen gives a scale of 0.75, so the view height becomes 0.75 with y at 0.125.
		if (scale < 1.0f)
		{
			// 縦に黒帯を出す場合
			Rect rect = camera.rect;
			rect.width = 1f;
			rect.height = scale;
			rect.x = 0;
			rect.y = (1.0f - scale) / 2.0f;
			camera.rect = rect;
		}
		else
		{
			// 横に黒帯を出す場合
			float scaleWidth = 1.0f / scale;

			Rect rect = camera.rect;
			rect.width = scaleWidth;
			rect.height = 1f;
			rect.x = (1.0f - scaleWidth) / 2.0f;
			rect.y = 0f;
			camera.rect = rect;
		}
	}
}
