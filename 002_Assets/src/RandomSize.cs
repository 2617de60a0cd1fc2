/*
 * On Awake, scales the object uniformly by a random factor between StartSize and EndSize, 1 to 3
 * by default.
 */
using UnityEngine;

public class RandomSize : MonoBehaviour
{
	public float StartSize = 1f;
	public float EndSize = 3f;

	// Use this for initialization
	void Awake()
	{
		float size = Random.Range(this.StartSize, this.EndSize);
		this.transform.localScale = new Vector3(size, size, size);
	}
}
