/*
 * Scales a target uniformly so content laid out at a reference width and height fits inside this
 * object's rectangle. It recomputes whenever that rectangle changes size.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AspectRatioScalerNew : UIBehaviour
{
	[SerializeField]
	protected RectTransform target;
	[SerializeField]
	protected float originalWidth;
	[SerializeField]
	protected float originalHeight;

	protected override void OnRectTransformDimensionsChange()
	{
		base.OnRectTransformDimensionsChange();
		//Find the ratio between the original and current widths and heights
		float ratioWidth = originalWidth / transform.GetComponent<RectTransform>().rect.width;
		// Example: a reference of 800×600 in a 400×600 rectangle gives ratios 2 and 1. The larger
		// ratio, 2, decides, so the scale becomes 0.5.
		float ratioHeight = originalHeight / transform.GetComponent<RectTransform>().rect.height;
		//Get the minumum value in the simplest way possible
		float ratioHigher = 1f / Mathf.Max(ratioWidth, ratioHeight);
		//Scale the object
		target.localScale = new Vector3(ratioHigher, ratioHigher, ratioHigher);
	}
}
