/*
 * Draws an on-screen bar showing the longest real time a physics step took since the last GUI
 * pass. FixedUpdate stamps the start of each step, and a coroutine resumed by WaitForFixedUpdate
 * stamps its end. OnGUI draws the peak and resets it.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Code.Performance
{
  class PerformanceTest : MonoBehaviour
  {
    private bool startedRecording = false;

    private bool physicsStarted;
    private int physicsStep;
    private float physicsStart;

    private float lastDiff;

    internal void Start()
    {
      DontDestroyOnLoad(gameObject);
      StartCoroutine(test());
    }

    private IEnumerator test()
    {
      while (true)
      {
        yield return new WaitForFixedUpdate();
        endPhysics();
      }
    }

    internal void FixedUpdate()
    {
      beginPhysics();
    }

    private void log(string text)
    {
      Debug.Log(physicsStep + " " + text);
    }

    private void beginPhysics()
    {
      this.physicsStep++;

      // A start without a matching end is closed here, so its duration still counts.
      if (this.physicsStarted)
      {
        this.endPhysics();
      }

      this.physicsStarted = true;
      this.physicsStart = Time.realtimeSinceStartup;
    }

    private void endPhysics()
    {
      if (this.physicsStarted)
      {
        var diff = Time.realtimeSinceStartup - this.physicsStart;
        this.physicsStarted = false;

        if (!startedRecording)
        {
          startedRecording = true;
          lastDiff = diff;
        }
        else
        {
          lastDiff = Mathf.Max(lastDiff, diff);
        }
      }
    }

    public void OnGUI()
    {
      // Resetting here makes the next measured step overwrite lastDiff, so the bar shows the peak
      // per GUI pass; any step still in flight is dropped.
      startedRecording = false;
      physicsStarted = false;

      // Seconds are multiplied by 100000, so 1 ms makes a 100 px bar. The bar turns from green
      // toward red between 1 and 2 ms, and fades in between 0.5 and 1.5 ms.
      var value = lastDiff*1000*100;

      var col = Color.Lerp(Color.green, Color.red, Mathf.InverseLerp(100, 200, value));
      col.a = Mathf.InverseLerp(50, 150, value);

      GUIDrawRect(new Rect(10, 10, 10, value), col);
    }

    private static GUIStyle _staticRectStyle;
    public static void GUIDrawRect(Rect position, Color color)
    {
      if (_staticRectStyle == null)
      {
        _staticRectStyle = new GUIStyle();
        _staticRectStyle.normal.background = Texture2D.whiteTexture;
      }
  
      // The white texture lets GUI.color tint the box; the color is put back to white so later GUI
      // drawing is not tinted.
      GUI.color = color;
      GUI.Box(position, GUIContent.none, _staticRectStyle);
      GUI.color = Color.white;
    }
  }
}
