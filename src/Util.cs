/*
 * Static helpers shared across the game: UI tweens and layout fitting, localization lookups, small
 * math and date packing, reflection field lookups, Steam-dependent checks, and a key-value
 * persistence layer. Most methods stand alone as extension methods. The serialization region reads
 * from DataSerializer first and copies any value found only in PlayerPrefs into DataSerializer.
 * Writes go to both stores. SetResearch and the onResearchChanged event are tied together: saving
 * research points through SetInt always raises the event with the new value.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Assets.SimpleLocalization.Scripts;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;
using Steamworks.Data;
using ToolBox.Serialization;
using Office;
using Steamworks;
using UI;

public static class Util
{
	/// <summary>
	/// Draws each character independently and uniformly from 36 uppercase letters and digits; the
	/// integer Random.Range upper bound is exclusive, so every index is valid.
	/// </summary>
	public static string RandomString(int length)
	{
		return new string(Enumerable.Range(1, length).Select((int _) => "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789"[UnityEngine.Random.Range(0, "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789".Length)]).ToArray());
	}

	/// <summary>
	/// Returns the shift that would move the rect's world corners back inside the screen rectangle,
	/// comparing corners directly against pixel bounds. For example, a corner at x = -20 yields x =
	/// 20. A later out-of-bounds corner overwrites the value set by an earlier one on the same
	/// axis.
	/// </summary>
	public static Vector3 GetGUIElementOffset(this RectTransform rect)
	{
		Rect screenRect = new Rect(0f, 0f, Screen.width, Screen.height);
		Vector3[] corners = new Vector3[4];
		rect.GetWorldCorners(corners);
		float x = 0f;
		float y = 0f;
		for (int i = 0; i < corners.Length; i++)
		{
			if (corners[i].x < screenRect.xMin)
			{
				x = screenRect.xMin - corners[i].x;
			}
			if (corners[i].x > screenRect.xMax)
			{
				x = screenRect.xMax - corners[i].x;
			}
			if (corners[i].y < screenRect.yMin)
			{
				y = screenRect.yMin - corners[i].y;
			}
			if (corners[i].y > screenRect.yMax)
			{
				y = screenRect.yMax - corners[i].y;
			}
		}
		return new Vector3(x, y, 0f);
	}

	/// <summary>
	/// Raised by SetResearch after the new research value has been persisted.
	/// </summary>
	public static Action<int> onResearchChanged;

	/// <summary>
	/// Instantiates the addressable at the given address; onComplete is called only on success, so
	/// a failed load never calls back.
	/// </summary>
	public static void LoadAssetAsync(string address, Action<GameObject> onComplete)
	{
		Addressables.InstantiateAsync(address).Completed += delegate(UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationHandle<GameObject> handle)
		{
			if (handle.Status == UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationStatus.Succeeded)
			{
				GameObject result = handle.Result;
				if (onComplete == null)
				{
					return;
				}
				onComplete(result);
			}
		};
	}

	/// <summary>
	/// With no valid Steam client every achievement counts as unlocked, so gated content stays
	/// reachable offline.
	/// </summary>
	public static bool IsUnlocked(this Achievement achievement)
	{
		if (!SteamClient.IsValid)
		{
			return true;
		}
		return achievement.State;
	}

	/// <summary>
	/// Activates the object first, then springs it from 80% to full scale; this pairs with
	/// HideTween, which leaves the object inactive at zero scale.
	/// </summary>
	public static void ShowBounced(this Transform transform)
	{
		transform.gameObject.SetActive(value: true);
		transform.localScale = Vector3.one * 0.8f;
		transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutElastic);
	}

	/// <summary>
	/// Fallback chain: newest ongoing phone-development task, then the last selling product, then
	/// the last gallery entry. Returns null only if all three sources yield nothing.
	/// </summary>
	public static PhoneData GetPreviousPhone()
	{
		PhoneData phoneData = null;
		// Walks backwards so the most recently added matching task wins.
		for (int i = TaskManager.singleton.onGoingTasks.Count - 1; i >= 0; i--)
		{
			if (TaskManager.singleton.onGoingTasks[i].taskType == TaskType.PhoneDevelop)
			{
				phoneData = TaskManager.singleton.onGoingTasks[i].phoneData;
				break;
			}
		}
		if (phoneData == null && SellCountCalculator.singleton.sellingProducts.Count > 0)
		{
			phoneData = SellCountCalculator.singleton.sellingProducts.Last().phoneData;
		}
		if (phoneData == null)
        {
			phoneData = PhoneGalleryManager.singleton.phoneParams.LastOrDefault();
		}
		return phoneData;
	}

	/// <summary>
	/// Deactivation and the caller's callback run only after the shrink finishes, so the object
	/// stays visible while it animates.
	/// </summary>
	public static void HideTween(this Transform transform, Action onComplete = null)
	{
		transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutSine).OnComplete(delegate
		{
			transform.gameObject.SetActive(value: false);
			onComplete?.Invoke();
		});
	}

	/// <summary>
	/// Linear, unclamped mapping: 5 in 0..10 onto 100..200 gives 150, and values outside the source
	/// range extrapolate.
	/// </summary>
	public static float Remap(this float value, float from1, float to1, float from2, float to2)
	{
		return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
	}

	/// <summary>
	/// A format string whose placeholders don't match args throws FormatException; the raw key is
	/// returned instead so the UI still shows something.
	/// </summary>
	public static string Loc(this string key, params object[] args)
	{
		try
		{
			return string.Format(LocalizationManager.Localize(key), args);
		}
		catch (FormatException ex)
		{
			Debug.LogException(ex);
			return key;
		}
	}

	/// <summary>
	/// Same fallback as the formatting overload, without any string.Format call.
	/// </summary>
	public static string Loc(this string key)
	{
		try
		{
			return LocalizationManager.Localize(key);
		}
		catch (FormatException ex)
		{
			Debug.LogException(ex);
			return key;
		}
	}

	/// <summary>
	/// Joins all entries into one multi-line message so they appear as a single error log entry.
	/// </summary>
	public static void LogStringArray(this string[] arr)
	{
		StringBuilder stringBuilder = new StringBuilder();
		foreach (string value in arr)
		{
			stringBuilder.AppendLine(value);
		}
		Debug.LogError(stringBuilder);
	}

	/// <summary>
	/// Each axis must differ by strictly less than the tolerance. For example, 0.05 passes with the
	/// default of 0.1.
	/// </summary>
	public static bool RoughEquals(this Vector2 a, Vector2 b, float tolerance = 0.1f)
	{
		if (Math.Abs(a.x - b.x) >= tolerance)
		{
			return false;
		}
		if (Math.Abs(a.y - b.y) >= tolerance)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Compares the angle between the rotations, in degrees, so the tolerance is an angle rather
	/// than a component difference.
	/// </summary>
	public static bool RoughEquals(this Quaternion a, Quaternion b, float tolerance = 0.0001f)
	{
		return Quaternion.Angle(a, b) <= tolerance;
	}

	public static bool RoughEquals(this float a, float b, float tolerance = 0.0001f)
	{
		return Math.Abs(a - b) < tolerance;
	}

	/// <summary>
	/// Packs a date as YYYYMMDD, e.g. year 1999, month 2, day 3 gives 19990203; ParseIntDate
	/// reverses it.
	/// </summary>
	public static int DateToInt(this DateTime dateTime)
	{
		return dateTime.Year * 10000 + dateTime.Month * 100 + dateTime.Day;
	}

	/// <summary>
	/// Approximates the area under the curve over 0..1 by summing straight-line segments. For
	/// example, step 0.25 evaluates five points and adds four segments.
	/// </summary>
	public static float CalculateCurveArea(AnimationCurve curve, float stepSize)
	{
		float area = 0f;
		for (int i = 0; i < 1f / stepSize; i++)
		{
			area += IntegralOnStep(stepSize * i, curve.Evaluate(stepSize * i), stepSize * (i + 1), curve.Evaluate(stepSize * (i + 1)));
		}
		return area;
	}

	/// <summary>
	/// Exact integral of the straight line through the two points between x0 and x1, which equals
	/// the trapezoid area.
	/// </summary>
	public static float IntegralOnStep(float x0, float y0, float x1, float y1)
	{
		float slope = (y1 - y0) / (x1 - x0);
		float intercept = y0 - slope * x0;
		return slope / 2f * x1 * x1 + intercept * x1 - (slope / 2f * x0 * x0 + intercept * x0);
	}

	/// <summary>
	/// Sets the layer depth-first on this object and every descendant.
	/// </summary>
	public static void ChangeLayerRecursive(this Transform trans, int layer)
	{
		trans.gameObject.layer = layer;
		for (int i = 0; i < trans.childCount; i++)
		{
			ChangeLayerRecursive(trans.GetChild(i), layer);
		}
	}

	/// <summary>
	/// Maps a normalized position (0..1 per axis) into the area between two marker transforms,
	/// inset by width and height so the moved object stays inside. Only local x and y change; z is
	/// kept.
	/// </summary>
	public static void SetPosLimited(Vector2 targetPos, Transform transToMove, Transform bottomLeft, Transform topRight, float width, float height, float roundness = 0f)
	{
		Vector3 bottomLeftPos = bottomLeft.localPosition;
		Vector3 topRightPos = topRight.localPosition;
		// Direction signs let the markers be given in either order; the insets below always move
		// each marker inward.
		Vector2 direction = new Vector2((bottomLeftPos.x < topRightPos.x) ? 1 : (-1), (bottomLeftPos.y > topRightPos.y) ? 1 : (-1));
		bottomLeftPos.x += width * direction.x;
		topRightPos.x -= width * direction.x;
		bottomLeftPos.y -= height * direction.y;
		topRightPos.y += height * direction.y;
		float x = Mathf.Lerp(bottomLeftPos.x, topRightPos.x, targetPos.x);
		float y = Mathf.Lerp(bottomLeftPos.y, topRightPos.y, targetPos.y);
		Vector3 position = transToMove.localPosition;
		// Rounds the area's corners. innerPoint is the nearest point in the area shrunk by
		// roundness. If the target lies farther than roundness from it, the target is pulled onto
		// that circle. With roundness 1, inner corner (4,4) and target (5,5), the distance is
		// 1.414, so the result is about (4.71,4.71).
		if (roundness > 0f)
		{
			Vector2 point = new Vector2(x, y);
			Vector2 innerPoint = new Vector2(x, y);
			float maxX = Mathf.Max(topRightPos.x, bottomLeftPos.x);
			float maxY = Mathf.Max(topRightPos.y, bottomLeftPos.y);
			float minX = Mathf.Min(topRightPos.x, bottomLeftPos.x);
			float minY = Mathf.Min(topRightPos.y, bottomLeftPos.y);
			if (innerPoint.x > maxX - roundness)
			{
				innerPoint.x = maxX - roundness;
			}
			if (innerPoint.y > maxY - roundness)
			{
				innerPoint.y = maxY - roundness;
			}
			if (innerPoint.x < minX + roundness)
			{
				innerPoint.x = minX + roundness;
			}
			if (innerPoint.y < minY + roundness)
			{
				innerPoint.y = minY + roundness;
			}
			if ((point - innerPoint).magnitude > roundness)
			{
				point = innerPoint + (point - innerPoint).normalized * roundness;
			}
			x = point.x;
			y = point.y;
		}
		position.x = x;
		position.y = y;
		transToMove.localPosition = position;
	}

	/// <summary>
	/// Inverse of SetPosLimited without rounding: uses the same inset bounds, then clamps the ratio
	/// to 0..1.
	/// </summary>
	public static Vector2 GetRatioByPos(Vector3 localPos, Transform bottomLeft, Transform topRight, float width, float height)
	{
		Vector3 bottomLeftPos = bottomLeft.localPosition;
		Vector3 topRightPos = topRight.localPosition;
		Vector2 direction = new Vector2((bottomLeftPos.x < topRightPos.x) ? 1 : (-1), (bottomLeftPos.y > topRightPos.y) ? 1 : (-1));
		bottomLeftPos.x += width * direction.x;
		topRightPos.x -= width * direction.x;
		bottomLeftPos.y -= height * direction.y;
		topRightPos.y += height * direction.y;
		float tx = (localPos.x - bottomLeftPos.x) / (topRightPos.x - bottomLeftPos.x);
		float ty = (localPos.y - bottomLeftPos.y) / (topRightPos.y - bottomLeftPos.y);
		tx = Mathf.Clamp01(tx);
		ty = Mathf.Clamp01(ty);
		return new Vector2(tx, ty);
	}

	/// <summary>
	/// Uses reflection over the public fields of data, or the fields given, and collects values
	/// whose declared type is exactly T. Fields of derived types are not matched.
	/// </summary>
	public static List<T> GetListOfType<T>(object data, FieldInfo[] fields = null) where T : class
	{
		if (fields == null)
		{
			fields = data.GetType().GetFields();
		}
		List<T> list = new List<T>();
		foreach (FieldInfo fieldInfo in fields)
		{
			if (fieldInfo.FieldType == typeof(T))
			{
				list.Add(fieldInfo.GetValue(data) as T);
			}
		}
		return list;
	}

	/// <summary>
	/// Returns the value of the first field whose declared type is exactly T, or null if none
	/// matches.
	/// </summary>
	public static T GetObjectOfType<T>(object data, FieldInfo[] fields = null) where T : class
	{
		if (fields == null)
		{
			fields = data.GetType().GetFields();
		}
		foreach (FieldInfo fieldInfo in fields)
		{
			if (fieldInfo.FieldType == typeof(T))
			{
				return fieldInfo.GetValue(data) as T;
			}
		}
		return null;
	}

	/// <summary>
	/// The as cast yields null when the field's value is not a T.
	/// </summary>
	public static T GetValueOfType<T>(object data, string fieldName) where T : class
	{
		return data.GetType().GetField(fieldName).GetValue(data) as T;
	}

	/// <summary>
	/// Sizes the image to fit inside its parent while keeping the texture's aspect ratio. Padding
	/// is a fraction removed: 0.1 leaves 90%.
	/// </summary>
	public static Vector2 SizeToParent(this RawImage image, float padding = 0f)
	{
		var parent = image.transform.parent.GetComponent<RectTransform>();
		var imageTransform = image.GetComponent<RectTransform>();
		if (!parent)
		{
			return imageTransform.sizeDelta;
		}
		padding = 1f - padding;
		float w = 0f, h = 0f;
		float ratio = image.texture.width / (float)image.texture.height;
		Rect bounds = new Rect(0, 0, parent.rect.width, parent.rect.height);

		// At 90 or 270 degrees of z rotation the image lies sideways, so the parent's width and
		// height are swapped before fitting.
		if (Mathf.RoundToInt(imageTransform.eulerAngles.z) % 180 == 90)
		{
			bounds.size = new Vector2(bounds.height, bounds.width);
		}

		// Fits to height first and falls back to width. For example, parent 200x100 and texture
		// ratio 4 give w = 400 > 200, so the size becomes 200x50.
		h = bounds.height * padding;
		w = h * ratio;
		if (w > bounds.width * padding)
		{
			w = bounds.width * padding;
			h = w / ratio;
		}
		imageTransform.sizeDelta = new Vector2(w, h);
		return imageTransform.sizeDelta;
	}

	/// <summary>
	/// Requires a CanvasGroup and does nothing without one. Input blocking and interactivity are
	/// switched at once, not when the fade ends, so a fading-out panel stops taking clicks
	/// immediately.
	/// </summary>
	public static void Fade(this GameObject gameObject, float alpha, float duration = 0.2f, TweenCallback onComplete = null)
	{
		CanvasGroup group = gameObject.GetComponent<CanvasGroup>();
		if (!(bool)group)
		{
			return;
		}
		group.DOFade(alpha, duration).OnComplete(onComplete);
		if (alpha < 0.001f)
		{
			group.blocksRaycasts = (group.interactable = false);
		}
		if (alpha >= 0.999f)
		{
			group.blocksRaycasts = (group.interactable = true);
		}
	}

	/// <summary>
	/// Picks one of two feedback pages depending on the current localization language.
	/// </summary>
	public static void OpenFeedback()
    {
		Application.OpenURL(LocalizationManager.Language == "简体中文" ? "https://survey.example/feedback-cn" : "https://survey.example/feedback");
		return;
    }

	public static DateTime ParseIntDate(this int dateNum)
    {
		// 0 is treated as "no date" and maps to DateTime.MinValue.
		if (dateNum == 0) return DateTime.MinValue;
		return new DateTime(dateNum / 10000, dateNum / 100 % 100, dateNum % 100);
    }

	/// <summary>
	/// Unclamped interpolation computed in float, then truncated toward zero.
	/// </summary>
	public static long Lerp(long a, long b, float t)
    {
        return (long)(a + (b - a) * t);
    }

	/// <summary>
	/// Without a valid Steam client, a store page opens in the system browser. Otherwise the Steam
	/// store page opens in the overlay, tagged with the given utm medium.
	/// </summary>
	public static void OpenSteamPage(string utm)
	{
		if (!SteamClient.IsValid)
        {
			Application.OpenURL("https://www.wegame.com.cn/store/WEGAME_APP_ID/");
			return;
		}
		SteamFriends.OpenWebOverlay($"https://store.steampowered.com/app/STEAM_APP_ID/_/?utm_source=game&utm_medium={utm}");
	}

	public static void SetResearch(int research)
	{
		SetInt("researchPoint", research);
		onResearchChanged?.Invoke(research);
	}

	private static int Sum(int[] values)
	{
		int sum = 0;
		for (int i = 0; i < values.Length; i++)
		{
			sum += values[i];
		}
		return sum;
	}

	private static double Average(int[] values)
	{
		return (double)Sum(values) / values.Length;
	}

	/// <summary>
	/// Population variance: divides by the count, not count minus one. Fewer than two values give
	/// 0.
	/// </summary>
	public static double Variance(int[] values)
	{
		if (values.Length > 1)
		{
			double average = Average(values);
			double squares = 0d;
			foreach (int value in values)
			{
				squares += Math.Pow(value - average, 2d);
			}
			return squares / values.Length;
		}
		return 0d;
	}

	/// <summary>
	/// Returns the ratio of the largest to the smallest value, e.g. (2, 8) gives 4. A zero minimum
	/// is treated as 1 to avoid dividing by zero.
	/// </summary>
	public static float CustomVariance(params int[] values)
	{
		int max = Mathf.Max(values);
		int min = Mathf.Min(values);
		if (min == 0)
        {
			min = 1;
        }
		return (float)max / min;
	}

	public static bool IsDesk(this GridItem gridItem)
    {
		return OfficeFurnitureManager.singleton.IsDesk(gridItem.furnitureId);
    }

	public static T GetRandomElement<T>(this List<T> list)
    {
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	public static T GetRandomElement<T>(this T[] list)
	{
		return list[UnityEngine.Random.Range(0, list.Length)];
	}

	public static void Play(this AudioClip clip, float pitch = 1f)
    {
		SoundEffectsManager.singleton.Play(clip, pitch);
	}

	public static Resolution[] GetResolutions()
    {
		// Copies only width and height, dropping refresh rate, so Distinct merges modes that
		// differ only in refresh rate. Modes under 800 pixels wide are left out.
		return Screen.resolutions.Select(resolution => new Resolution { width = resolution.width, height = resolution.height }).Where(res => res.width >= 800).Distinct().ToArray();
	}

	/// <summary>
	/// Serializable wrapper so a float array can be stored as an object; the indexer forwards to b.
	/// </summary>
	[Serializable]
	public class FloatArray
	{
		public float[] b;

		public float this[int key]
		{
			get
			{
				return b[key];
			}
			set
			{
				b[key] = value;
			}
		}
	}

	/// <summary>
	/// Serializable short array wrapper whose constructor allocates b at the given length.
	/// </summary>
	[Serializable]
	public class Array
	{
		public short[] b;

		public short this[int key]
        {
			get
            {
				return b[key];
            }

			set
            {
				b[key] = value;
			}
		}

		public Array(int len)
		{
			b = new short[len];
		}
	}

	#region Serialization

	/// <summary>
	/// If a key exists only in PlayerPrefs, its value is copied into DataSerializer on first read,
	/// so later reads come from DataSerializer.
	/// </summary>
	public static int GetInt(string key, int defaultVal)
	{
		if (DataSerializer.HasKey2(key))
		{
			return DataSerializer.Load2(key, defaultVal);
		}
		if (PlayerPrefs.HasKey(key))
        {
			int val = PlayerPrefs.GetInt(key, defaultVal);
			DataSerializer.Save2(key, val);
			return val;
		}
		return defaultVal;
	}

	public static float GetFloat(string key, float defaultVal)
	{
		if (DataSerializer.HasKey2(key))
		{
			return DataSerializer.Load2(key, defaultVal);
		}
		if (PlayerPrefs.HasKey(key))
		{
			float val = PlayerPrefs.GetFloat(key, defaultVal);
			DataSerializer.Save2(key, val);
			return val;
		}
		return defaultVal;
	}

	public static string GetString(string key, string defaultVal = "")
	{
		if (DataSerializer.HasKey2(key))
		{
			return DataSerializer.Load2(key, defaultVal);
		}
		if (PlayerPrefs.HasKey(key))
		{
			string val = PlayerPrefs.GetString(key, defaultVal);
			DataSerializer.Save2(key, val);
			return val;
		}
		return defaultVal;
	}

	/// <summary>
	/// Setters write to both stores so HasKey and later reads agree regardless of which store is
	/// checked.
	/// </summary>
	public static void SetString(string key, string val)
	{
		DataSerializer.Save2(key, val);
		PlayerPrefs.SetString(key, val);
	}

	public static void SetFloat(string key, float val)
    {
		DataSerializer.Save2(key, val);
		PlayerPrefs.SetFloat(key, val);
	}

	public static void SetInt(string key, int val)
	{
		DataSerializer.Save2(key, val);
		PlayerPrefs.SetInt(key, val);
	}

	public static bool HasKey(string key)
    {
        if (DataSerializer.HasKey2(key))
        {
			return true;
		}
		if (PlayerPrefs.HasKey(key))
        {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Removes the key from both stores, so the PlayerPrefs migration cannot bring it back.
	/// </summary>
	public static void DeleteKey(string key)
    {
		if (DataSerializer.HasKey2(key))
        {
			DataSerializer.DeleteKey2(key);
		}
		if (PlayerPrefs.HasKey(key))
        {
			PlayerPrefs.DeleteKey(key);
		}
    }

    #endregion
}
