/*
 * Moves an on-screen cursor with the controller's axes and turns the confirm action into pointer
 * down, up and click events on whatever UI lies under it. The MonoBehaviour only holds serialized
 * references and forwards Update to an event. Init subscribes to that event, re-parents the cursor
 * graphic under each root canvas value and publishes the screen position as a reactive value.
 * While a direction is held, the speed ramps from the minimum toward the maximum along the
 * configured curve, and it falls back to the minimum when input stops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.ObroVia.Components.Controller;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.beltelor.ObroVia.Components.MouseCursor {
  public class ControllerMouseCursor : MonoBehaviour, IMB_Update {
    [SerializeField, NotNull] MouseCursorSpeedVariables cursorSpeed;
    [SerializeField, NotNull] RectTransform mouseCursorTransform;
    [SerializeField, NotNull] Canvas canvas;

    /// <summary>
    /// Stays empty until an Init subscribes; each Init built on this component adds its own
    /// handler.
    /// </summary>
    event Action onUpdate;

    public void Update() { onUpdate?.Invoke(); }

    public class Init {
      readonly ControllerMouseCursor backing;
      readonly IRxVal<Canvas> rootCanvas;
      readonly float minCursorMovementSpeed;
      readonly float maxCursorMovementSpeed;

      float speedCurveTime = 0;
      float currentCursorMovementSpeed;

      public IRxVal<ScreenPosition> cursorPosition { get => _cursorPosition; }
      readonly IRxRef<ScreenPosition> _cursorPosition = 
        RxRef.a(new ScreenPosition(Vector2.zero));
      readonly List<RaycastResult> raycastResults = new List<RaycastResult>();

      public Init(
        ControllerMouseCursor backing,
        IRxVal<Canvas> rootCanvas
      ) {
        this.backing = backing;
        this.rootCanvas = rootCanvas;
        // Passing false to SetParent keeps the cursor's local layout rather than its world
        // position, so it lands in the new canvas's space.
        rootCanvas.subscribe(c => backing.mouseCursorTransform.SetParent(c.transform, false));

        // Configured speeds are divided by 20: the defaults of 15 and 35 become 0.75 and 1.75.
        minCursorMovementSpeed = backing.cursorSpeed.minCursorMovementSpeed / 20;
        maxCursorMovementSpeed = backing.cursorSpeed.maxCursorMovementSpeed / 20;
        currentCursorMovementSpeed = minCursorMovementSpeed;

        backing.onUpdate += onUpdate;
        enabled = true;
      }


      public bool enabled {
        set {
          // The sorting layer is set on every assignment, including when the cursor is being
          // hidden.
          backing.canvas.sortingLayerID = (int)SRSortingLayers.Foreground;
          backing.gameObject.SetActive(value);
        }
        get { return backing.gameObject.activeSelf; } 
      }

      void onUpdate() {
        var confirm = InputController.playerActions.a;
        var p = InputController.playerActions;
        // Movement is skipped while confirm or b is held, so the cursor stays put during a press.
        if (!confirm.IsPressed && !p.b) {
          var x = p.horizontal.Value;
          var y = p.vertical.Value;

          if (
            !Mathf.Approximately(x, 0) || 
            !Mathf.Approximately(y, 0) 
          ) {
            speedCurveTime += Time.unscaledDeltaTime;
            var cursorPosition = _cursorPosition.value.position;
            // Dividing by 1/speed multiplies by speed, giving height × speed × dt: at 1080 pixels
            // tall, speed 0.75 and 60 fps, full stick moves 13.5 pixels per frame.
            var step = Screen.height / (1/currentCursorMovementSpeed) * Time.unscaledDeltaTime;
            // Clamping to width−1 and height−1 keeps the position on a valid pixel.
            cursorPosition.x = Mathf.Clamp(
              cursorPosition.x + step * x, 
              0, Screen.width - 1
            );
            cursorPosition.y = Mathf.Clamp(
              cursorPosition.y + step * y, 
              0, Screen.height - 1
            );

            _cursorPosition.value = new ScreenPosition(cursorPosition);
            Vector2 localPos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
              rootCanvas.value.transform as RectTransform, cursorPosition,
              rootCanvas.value.worldCamera,
              out localPos
            );

            backing.mouseCursorTransform.localPosition = localPos;
            // Sets the speed for the next frame. The curve is sampled at the total time held and
            // its result blends the minimum toward the maximum.
            currentCursorMovementSpeed = Mathf.SmoothStep(
              minCursorMovementSpeed, maxCursorMovementSpeed,
              backing.cursorSpeed.animCurve.Evaluate(speedCurveTime)
            );
          }
          else {
            currentCursorMovementSpeed = minCursorMovementSpeed;
            speedCurveTime = 0;
          }
        }

        // A raycast runs only on the frames when confirm changes state, using the last published
        // position.
        if (confirm.WasPressed || confirm.WasReleased) {
          var pointerData = new PointerEventData(EventSystem.current) {
            position = _cursorPosition.value.position,
            button = PointerEventData.InputButton.Left
          };

          EventSystem.current.RaycastAll(pointerData, raycastResults);

          // Only the first hit gets events; ExecuteHierarchy climbs from it through its parents to
          // the first object that handles the event.
          if (raycastResults.Any()) {
            var go = raycastResults.First().gameObject;
            if (confirm.WasPressed) {
              ExecuteEvents.ExecuteHierarchy(
                go, pointerData, ExecuteEvents.pointerDownHandler
              );
            }
            // Up and click go to whatever lies under the cursor at release, which may differ from
            // the object that got the press.
            if (confirm.WasReleased) {
              ExecuteEvents.ExecuteHierarchy(
                go, pointerData, ExecuteEvents.pointerUpHandler
              );
              ExecuteEvents.ExecuteHierarchy(
                go, pointerData, ExecuteEvents.pointerClickHandler
              );
            }
          }
        }
      }
    }
  }
}
