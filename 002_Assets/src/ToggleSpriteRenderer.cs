/*
 * Flips the sprite horizontally or vertically on request, and can also flip it horizontally each
 * time the object is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class ToggleSpriteRenderer : MonoBehaviour
{
    public enum RandomFlip
    {
        True,
        False
    }

    public ToggleSpriteRenderer.RandomFlip randomFlip = RandomFlip.False;

    private SpriteRenderer sprite;

    internal void Awake()
    {
        // Cached here; Unity runs Awake before OnEnable, so the flip in OnEnable finds it set.
        sprite = this.gameObject.GetComponent<SpriteRenderer>();
    }

    // Start the random flip when enabling (when the car drives).
    private void OnEnable()
    {
        // Each enable inverts flipX again, so a second enable returns the sprite to its earlier
        // orientation.
        if (randomFlip == RandomFlip.True)
            if (Random.Range(0, 2) == 1)
                this.ToggleX();
    }

    public void ToggleX()
    {
        if (this.sprite.flipX)
            this.sprite.flipX = false;
        else
            this.sprite.flipX = true;
    }

    public void ToggleY()
    {
        if (this.sprite.flipY)
            this.sprite.flipY = false;
        else
            this.sprite.flipY = true;
    }
}
