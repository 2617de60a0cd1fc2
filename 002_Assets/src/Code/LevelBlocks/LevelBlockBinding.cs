/*
 * Marks a level segment with start, end and spawn points that must be direct children of this
 * object. It checks them for the inspector, keeps them on the z = 0 plane, and draws a red line at
 * deathOffset below the start when selected and its points are set.
 */
using UnityEngine;
using com.beltelor.LORVARELLib.Components.Interfaces;
using AdvancedInspector;

namespace Code.LevelBlocks {
   public class LevelBlockBinding : MonoBehaviour, IMB_OnValidate, IMB_OnDrawGizmosSelected {

      [Help("errorMsg")]
      public Transform startPos;

      [Help("errorMsg")]
      public Transform endPos;

      [Help("errorMsg")]
      public Transform spawnPos;

      public float deathOffset = -40f;

      HelpItem errorMsg() {
         // Null references are caught first, so isParent below never reads the parent of a missing
         // transform.
         if (refNotSet) {
            return new HelpItem(HelpType.Error, "Missing references");
         }

         var refsAreParents = isParent(startPos) && isParent(endPos) && isParent(spawnPos);
         if (!refsAreParents) return new HelpItem(HelpType.Error, $"One of the fields parent is not this object");

         return null;
      }

      bool isParent(Transform trans) => trans.parent == transform;

      public void OnValidate() {
         resetAxisZ(startPos);
         resetAxisZ(endPos);
         resetAxisZ(spawnPos);
      }

      static void resetAxisZ(Transform trans) {
         // Only world z is zeroed; x and y stay as they are, and unset fields are skipped.
         if (trans != null && trans.position.z != 0) {
            trans.position = new Vector3(trans.position.x, trans.position.y, 0);
         }
      }

      bool refNotSet => startPos == null || endPos == null || spawnPos == null;

      public void OnDrawGizmosSelected() {
         if (refNotSet) return;
         var start = startPos.position;
         var end = endPos.position;
         // With the default of -40, the line sits 40 units below the start height.
         var startWithDeath = new Vector3(start.x, start.y + deathOffset, start.z);
         var endWithDeath = new Vector3(end.x, start.y + deathOffset, start.z);
         Debug.DrawLine(startWithDeath, endWithDeath, Color.red);
      }
   }
}
