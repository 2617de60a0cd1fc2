/*
 * A sprite flash: Awake makes the sprite fully transparent, and DoLightening fades its alpha up
 * towards 1 and then back down to 0, one step per frame. Update runs the fade-in until alpha
 * reaches 1, then runs the fade-out, and writes the working colour back every frame. The Edit
 * methods change the fade rates, and the Reset methods restore the inspector values captured in
 * Awake.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class Lightening : MonoBehaviour
{
    public float lighteningStartTime;
    public float lighteningEndTime;
    private SpriteRenderer sprite;
    private Color tempColor;
    private float savedStartTime;
    private float savedEndTime;
    private bool allowToDoLightening = false;
    private bool finishedStart = false;

    private void Awake()
    {
        sprite = this.gameObject.GetComponent<SpriteRenderer>();
        tempColor = sprite.color;
        tempColor.a = 0f;
        sprite.color = tempColor;
        // Saved so that ResetLighteningTime can restore the inspector rates after any Edit call.
        savedStartTime = lighteningStartTime;
        savedEndTime = lighteningEndTime;
    }

    private void Update()
    {
        if(allowToDoLightening)
        {
            StartLightening();
            if (finishedStart)
                EndLightening();
        } 
        // Written every frame, so colour changes made to the sprite from elsewhere are
        // overwritten.
        sprite.color = tempColor;
    }

    public void DoLightening()
    {
        // Restarting from alpha 0 lets a new flash cut into one already in progress.
        ResetLightening();
        allowToDoLightening = true; 
    }

    public void EditLighteningStartTime(float time)
    {
        lighteningStartTime = time;
    }
    public void EditLighteningEndTime(float time)
    {
        lighteningEndTime = time;
    }
    public void ResetLighteningTime()
    {
        ResetLighteningEnd();
        ResetLighteningStart();
    }

    public void ResetLighteningStart()
    {
        lighteningStartTime = savedStartTime;
    }

    public void ResetLighteningEnd()
    {
        lighteningEndTime = savedEndTime;
    }

    private void ResetLightening()
    {
        tempColor.a = 0f;
        allowToDoLightening = false;
        finishedStart = false;
    }
    private void StartLightening()
    {
        // Each frame adds 0.001 times the rate. With a rate of 10 that is 0.01 per frame, so alpha
        // reaches 1 after about 100 frames. The check reads the sprite colour, which Update sets
        // only after this call, so it trails tempColor by one frame.
        if(sprite.color.a < 1f && !finishedStart) 
            tempColor.a += 0.001f * lighteningStartTime;
        else 
            finishedStart = true;
    }

    private void EndLightening()
    {
        // Once alpha is at or below 0 the flash ends, and Update stops changing the colour.
        if(sprite.color.a > 0f)
            tempColor.a -= 0.001f * lighteningEndTime;
        else
        {
            allowToDoLightening = false;
            finishedStart = false;
        }
    }
}
