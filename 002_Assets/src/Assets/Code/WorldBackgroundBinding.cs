/*
 * Declares a serializable value, built on UnityEither, that holds a Sprite or a GameObject,
 * labelled "Single Sprite".
 */
using System;
using AdvancedInspector;
using com.beltelor.ObroVia.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code {
  [Serializable]
  public class WorldBackgroundBinding : UnityEither<Sprite, GameObject> {
    protected override Description isADescription { get; } = 
      new Description("Single Sprite"); 
  }
}
