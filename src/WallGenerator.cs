/*
 * Builds four walls around a size.x by size.y rectangle centred on this object when the scene
 * starts, each one a row of unit prefabs with a gap left in its middle.
 */
using UnityEngine;

public class WallGenerator : MonoBehaviour
{
	public GameObject wallPrefab;

	public Vector2Int size;

	private void Start()
	{
		GenerateSingleWall(1, new Vector2(0f, size.y / 2f), new Vector3(0f, 180f, 0f), size.x);
		GenerateSingleWall(2, new Vector2(0f, -size.y / 2f), new Vector3(0f, 0f, 0f), size.x);
		GenerateSingleWall(3, new Vector2(size.x / 2f, 0f), new Vector3(0f, -90f, 0f), size.y);
		GenerateSingleWall(4, new Vector2(-size.x / 2f, 0f), new Vector3(0f, 90f, 0f), size.y);
	}

	/// <summary>
	/// Pieces are spaced one unit apart and centred on the wall. An odd length skips the single
	/// middle piece: length 5 places offsets -2, -1, 1, 2. An even length skips the two middle
	/// pieces: length 4 keeps -1.5 and 1.5.
	/// </summary>
	private void GenerateSingleWall(int index, Vector2 pos, Vector3 rot, int length)
	{
		GameObject wall = new GameObject(string.Format("Wall{0}", index));
		wall.transform.SetParent(transform);
		wall.transform.localPosition = new Vector3(pos.x, 0f, pos.y);
		wall.transform.localRotation = Quaternion.Euler(rot);
		for (int i = 0; i < length; i++)
		{
			if ((length % 2 != 1 || i != length / 2) && (length % 2 != 0 || (i != length / 2 && i != length / 2 - 1)))
			{
				Vector3 localPosition = new Vector3(-(length - 1) / 2f + i, 0f, 0f);
				GameObject piece = Object.Instantiate(wallPrefab, wall.transform);
				piece.transform.localPosition = localPosition;
				piece.transform.localRotation = Quaternion.identity;
			}
		}
	}
}
