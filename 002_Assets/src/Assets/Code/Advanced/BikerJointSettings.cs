/*
 * Inspector-configured joint motors, each with one target angle per pose. Choosing a pose copies
 * that pose's angle into every motor's target.
 */
using System;
using AdvancedInspector;
using Assets.Code.Utils;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Advanced {
  [AdvancedInspector.AdvancedInspector(true)]
  public class BikerJointSettings : MonoBehaviour { 
    public JointSetting[] joints;

    public void setJointTarget(TargetType type) {
      foreach (var joint in joints) {
        // The enum's integer value indexes targets, so every targets array needs entries 0 to 2
        // (NORMAL, FORWARD, BACK) or this throws.
        joint.joint.targetAngle = joint.targets[(int) type];
      }
    }

    public enum TargetType {
      NORMAL,
      FORWARD,
      BACK
    }

    [Serializable, AdvancedInspector.Expandable]
    public class JointSetting {
      public JointMotorTarget joint;

      [AdvancedInspector.Collection(typeof(TargetType))]
      public float[] targets;

      [Inspect, ReadOnly]
      float current => joint && joint.joint ? joint.joint.jointAngle : 0;
    }
  }
}
