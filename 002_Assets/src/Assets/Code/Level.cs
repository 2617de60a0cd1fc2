using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// The level's own part of a level scene: where the car starts, where the finish is (a car past
  /// its x has finished) and the camera that follows the car.
  /// </summary>
  public class Level : MonoBehaviour {
    public Transform carStart, finish;
    public Camera levelCamera;
    /// <summary>The depth of the terrain's bottom line, which level events may raise.</summary>
    public float bottomLineZ;
    /// <summary>The theme of this part of the world: its car audio group and surface sounds.</summary>
    public WorldBindingLevelPart levelPart;

    /// <summary>
    /// The least a level scene holds for the level init: the start at 0, the finish at
    /// finishX, and the camera. Hosts that build scenes in code call it from their scene loader.
    /// </summary>
    public static Level createMinimal(float finishX = 100) {
      var level = new GameObject("Level").AddComponent<Level>();
      level.carStart = new GameObject("CarStart").transform;
      level.carStart.SetParent(level.transform, false);
      level.finish = new GameObject("Finish").transform;
      level.finish.SetParent(level.transform, false);
      level.finish.position = new Vector3(finishX, 0, 0);
      var cam = new GameObject("LevelCamera");
      cam.tag = "MainCamera";
      level.levelCamera = cam.AddComponent<Camera>();
      return level;
    }
  }
}
