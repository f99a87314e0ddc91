/*
 * Sizes a horizontal strip of pages one frame after start. The container becomes the canvas
 * reference width times its child count, and each child is sized to the screen aspect and placed
 * side by side with centering padding. The first child's sprite aspect, or its rect aspect when it
 * has no sprite, is used for every child. The two flags decide whether horizontal and vertical
 * placement are applied.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SetBookPromoContentWidth : MonoBehaviour
{
	public bool m_AdjustVerticalChildPosition = true;
	public bool m_AdjustHorizontalChildPosition = true;

	private IEnumerator Start()
	{
		yield return null;

		// Needs a CanvasScaler on a parent; its reference resolution, not screen pixels, is the
		// unit for every size below.
		CanvasScaler scaler = (CanvasScaler)GetComponentInParent(typeof(CanvasScaler));
		float refScreenWidth = scaler.referenceResolution.x;
		float refScreenHeight = scaler.referenceResolution.y;

		// Set width of container to reference screen width multiplied by amount of children
		int childCount = this.transform.childCount;
		RectTransform rectTransform = GetComponent<RectTransform>();
		rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, refScreenWidth * childCount);

		// Make sure child sprites fit in the current screen restraints
		// Calc aspect ratio and use it in boardContent,
		// then set start positions for each child
		if ( childCount > 0 )
		{
			RectTransform childTransform = rectTransform.GetChild(0).GetComponent<RectTransform>();
			Image content = childTransform.GetComponent<Image>();

			float childAspect = 1f;
			if ( content != null && content.sprite != null )
			{
				childAspect = content.sprite.rect.width / content.sprite.rect.height;
			}
			else
			{
				childAspect = childTransform.rect.width / childTransform.rect.height;
			}
			float screenAspect = (float)Screen.width / (float)Screen.height;

			float childWidth = refScreenWidth;
			float childHeight = refScreenHeight;
			// Example: reference 1024x768, a 16:9 screen (1.78) and a 4:3 child (1.33) take this
			// branch, so childWidth = 1024*1.78/1.33 ≈ 1365 and childHeight ≈ 1024.
			if ( childAspect < screenAspect )
			{
				childWidth = refScreenWidth * screenAspect / childAspect;
				childHeight = childWidth / childAspect;
			}
			else
			{
				childHeight = refScreenHeight * screenAspect / childAspect;
				childWidth = childHeight * childAspect;
			}

			// Padding turns negative when the child exceeds the reference size; in the example
			// above it is about -171 left and -128 top, which centers the oversized child.
			int paddingLeft = Mathf.RoundToInt((refScreenWidth-childWidth)*0.5f);
			int paddingTop = Mathf.RoundToInt((refScreenHeight-childHeight)*0.5f);
			for( int i=0; i<childCount; i++ )
			{
				childTransform = rectTransform.GetChild(i).GetComponent<RectTransform>();

				if ( childTransform != null )
				{
					if ( m_AdjustHorizontalChildPosition )
					{
						// Each child starts one child width further right than the one before.
						childTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, (i*childWidth)+(paddingLeft), childWidth);
					}

					if ( m_AdjustVerticalChildPosition )
					{
						childTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, paddingTop, childHeight);
					}
				}
			}
		}
	}
}
