/*
 * Makes a Spine skeleton follow a SpriteRenderer's colour. Awake caches the SkeletonRenderer on
 * the same object, and every frame its skeleton is tinted with the sprite's current colour.
 * Animating the sprite's colour therefore animates the skeleton too.
 */
using JetBrains.Annotations;
using Spine.Unity;
using UnityEngine;
using com.beltelor.LORVARELLib.Components.Interfaces;

[RequireComponent(typeof(SkeletonRenderer))]
public class SpineSpriteColor : MonoBehaviour, IMB_Awake, IMB_Update
{
	[SerializeField, NotNull]
	private SpriteRenderer spriteToGetColorFrom;

	private SkeletonRenderer skeletonRenderer;


	public void Awake()
	{
		this.skeletonRenderer = this.GetComponent<SkeletonRenderer>();
	}

	public void Update()
	{
		this.skeletonRenderer.skeleton.SetColor(spriteToGetColorFrom.color);
	}
}
