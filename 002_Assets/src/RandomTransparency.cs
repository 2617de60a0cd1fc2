/*
 * On Awake, gives the SpriteRenderer a random alpha between randomFrom and randomTo and keeps its
 * RGB. Without a SpriteRenderer it logs a warning instead.
 */
using UnityEngine;
using com.beltelor.LORVARELLib.Components.Interfaces;

public class RandomTransparency : MonoBehaviour, IMB_Awake
{
	public float randomFrom = 0f;
	public float randomTo = 1f;
	private SpriteRenderer sprite;

	public void Awake()
	{
		sprite = gameObject.GetComponent<SpriteRenderer>();
		if(sprite)
			sprite.color = new Vector4( sprite.color.r, sprite.color.g, sprite.color.b, Random.Range( randomFrom, randomTo ) );
		else
			Debug.LogWarning("This object " + gameObject.name + " has no Sprite Renderer");
	}
}
