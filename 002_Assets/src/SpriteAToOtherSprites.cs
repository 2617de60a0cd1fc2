/*
 * Every frame, copies this object's sprite alpha onto each listed sprite and keeps their own RGB,
 * so fading this sprite fades the whole group.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SpriteAToOtherSprites : MonoBehaviour
{
	public SpriteRenderer[] sprites;
	private SpriteRenderer sprRend;

	private void Awake()
    {
        sprRend = this.gameObject.GetComponent<SpriteRenderer>();
    }

	private void Update()
	{
		foreach (SpriteRenderer sr in sprites)
        {
			// Color is a struct, so it is edited as a copy and then assigned back.
			Color color = sr.color;
			color.a = sprRend.color.a;
			sr.color = color;
		}
	}
}
