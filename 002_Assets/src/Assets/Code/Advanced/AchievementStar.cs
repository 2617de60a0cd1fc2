/*
 * Empty component with no members, usable only as a type marker on a GameObject.
 */
using UnityEngine;

namespace Assets.Code.Advanced {
  public class AchievementStar : MonoBehaviour {}
}
