/*
 * Sizes GridLayoutGroup cells from this RectTransform's width, each cell being half the width wide
 * and that half times aspect tall.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridLayoutScaler : MonoBehaviour
{
	public int cellCount = 2;

	public float aspect = 0.15f;

	private GridLayoutGroup grid;

	private RectTransform rect;

	private void Awake()
	{
		grid = GetComponent<GridLayoutGroup>();
		rect = GetComponent<RectTransform>();
		grid.cellSize = new Vector2(100f, 15f);
	}

	private void OnRectTransformDimensionsChange()
	{
		if (!grid)
		{
			Awake();
		}
		// With width 400 and aspect 0.15, cells become 200 by 30.
		grid.cellSize = new Vector2(rect.rect.width / 2f, rect.rect.width / 2f * aspect);
	}
}
