/*
 * Shows a text bubble when a Body-layer collider enters the trigger while a car instance exists.
 * It runs breakRoutineV2 on the car's body, optionally disables the car's controls, and then types
 * the bubble's preset text letter by letter. The state moves from NotStarted to Ongoing after
 * breakingDuration, then to OngoingFast on a pointer press, then to FinishedTyping, and finally to
 * Closing. closePopup plays the popup animation backwards; after its duration it restores
 * controls, hides the bubble and fires onClose.
 */
using System;
using Assets.Code.Screens;
using Code.Utils;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.InputUtils;
using com.beltelor.LORVARELLib.Logger;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Coroutine = UnityEngine.Coroutine;

namespace Assets.Code.Triggers {
  [RequireComponent(typeof(Collider2D))]
  public class TextBubbleOnTrigger : 
    MonoBehaviour, com.beltelor.LORVARELLib.Components.Interfaces.IMB_OnTriggerEnter2D, 
    com.beltelor.LORVARELLib.Components.Interfaces.IMB_Update,
    com.beltelor.LORVARELLib.Components.Interfaces.IMB_Awake, 
    com.beltelor.LORVARELLib.Components.Interfaces.IMB_OnValidate
  {
    /// <summary>
    /// Hides the bubble at load so it only appears once triggered; Update ignores input while it
    /// stays inactive.
    /// </summary>
    public void Awake() 
    {
        textBubble.gameObject.SetActive(false);
    }


    [SerializeField] bool turnOffControlsDuringText = true;
    [SerializeField] bool closeAfterDelay = true;
    [SerializeField] bool closeOnClick = true;
    [SerializeField] float delayBeforeClose = 1.0f;
    [SerializeField] float letterPopDuration = 0.1f;
    [SerializeField] float letterPopFastDuration = 0.005f;
    [SerializeField] float breakingDuration = 0.2f;

    [SerializeField] [NotNull] TextBubbleBinding textBubble;

    [SerializeField] UnityEvent onClose;

    enum State { NotStarted, Ongoing, OngoingFast, FinishedTyping, Closing }
    State state = State.NotStarted;
    /// <summary>
    /// The delay currently used per letter: it is reset to letterPopDuration on each trigger and
    /// lowered to letterPopFastDuration by a press during typing.
    /// </summary>
    float _letterPopDuration; 


    /// <summary>
    /// Appends one letter of message per wait and rebuilds the WaitForSeconds only when
    /// _letterPopDuration has changed, so a speed-up applies from the very next wait. It stops
    /// early once closing has begun. Otherwise it marks typing finished and, with closeAfterDelay,
    /// calls onTypingFinished after delayBeforeClose.
    /// </summary>
    private System.Collections.IEnumerator typeText(Action onTypingFinished) {
      var dur = _letterPopDuration;
      var wait = new WaitForSeconds(dur);
      foreach (char letter in message) {
        textBubble.text.text += letter;
        if (dur != _letterPopDuration) {
          dur = _letterPopDuration;
          wait = new WaitForSeconds(dur);
        }
        yield return wait;
        if (state == State.Closing) yield break;
      }
      state = State.FinishedTyping;
      if (closeAfterDelay) {
        ASync.WithDelay(delayBeforeClose, onTypingFinished, this);
      }
    }


    /// <summary>
    /// A second call while Closing returns at once. Stopping breakCorOpt halts the routine on the
    /// car body if it is still running.
    /// </summary>
    public void closePopup() {
      if (state == TextBubbleOnTrigger.State.Closing) {
        return;
      }
      state = TextBubbleOnTrigger.State.Closing;
      foreach (var cor in breakCorOpt) StopCoroutine(cor);
      breakCorOpt = F.none<Coroutine>();
      textBubble.popupAnim.DOPlayBackwards();
  
      ASync.WithDelay(textBubble.popupAnim.duration, () => {
        if (turnOffControlsDuringText)  {
          foreach (var car in carOpt) car.setControlsActive(true);
        }
        textBubble.gameObject.SetActive(false);
        onClose.Invoke();
      }, this);
    }


    bool triggered;

    Option<Coroutine> breakCorOpt = F.none<Coroutine>();
    Option<BaseCar> carOpt = F.none<BaseCar>();

    string message;

    public void OnTriggerEnter2D(Collider2D collision) {
      if (!enabled) return;
      if (triggered) return;
      if (collision.gameObject.layer == SRLayers.Body) {
        state = State.NotStarted;
        // Captures the bubble's preset text before clearing it, so typing reproduces that text.
        message = textBubble.text.text;
        textBubble.text.text = "";
        _letterPopDuration = letterPopDuration;

        textBubble.gameObject.SetActive(true);
        textBubble.popupAnim.DOPlay();
  
        foreach (var car in PlayScreen.carInstance) {
          triggered = true;
          carOpt = F.some(car);
          if (turnOffControlsDuringText) {
            car.setControlsActive(false);
          }
          breakCorOpt = F.some(StartCoroutine(RigidBody2DUtils.breakRoutineV2(car.body, breakingDuration)));
  
          // Typing starts only after breakingDuration, and not at all if the popup was closed in
          // the meantime.
          ASync.WithDelay(breakingDuration, () => { 
            if (state == State.Closing) return;
            state = State.Ongoing;
            StartCoroutine(typeText(closePopup));            
          }, this);
        }
      }
    }

    /// <summary>
    /// A press while Ongoing switches to fast letters, and a press after typing closes the bubble
    /// when closeOnClick is set. Presses in any other state do nothing.
    /// </summary>
    public void Update() {
      if (!textBubble.gameObject.activeSelf) return;
      if (Pointer.isDown) {
        if (state == State.Ongoing) {
          state = State.OngoingFast;
          _letterPopDuration = letterPopFastDuration;
        } else if (state == State.FinishedTyping) {
          if (closeOnClick) closePopup();
        }
      }
    }

    /// <summary>
    /// Editor-time check that switches the required Collider2D into trigger mode and logs whenever
    /// it makes that change.
    /// </summary>
    public void OnValidate() {
      var collider2D = GetComponent<Collider2D>();
      if (!collider2D.isTrigger) {
        collider2D.isTrigger = true;
        Log.info($"Turning collider of {name} into trigger, as it is required by {nameof(TextBubbleOnTrigger)} script!");
      }
    }
  }
}
