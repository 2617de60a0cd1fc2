/*
 * Reskins a biker in Start from the first BikerSpriteBindings found on this object or its
 * children. Each non-null sprite replaces the matching renderer's sprite, and, when the bindings
 * enable offsets, the arm and leg offsets are added to the connected anchors of the hinge joints
 * on the BikerArmJointBinding and BikerLegJointBinding objects. Without bindings nothing changes.
 */
using Assets.MiniScripts.BikerSpriteChange;
using com.beltelor.LORVARELLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.MiniScripts.MadMax {
    internal class SwapBikerSprites : MonoBehaviour, IMB_Start {
        [SerializeField, NotNull] private SpriteRenderer headSprite;
        [SerializeField, NotNull] private SpriteRenderer bodySprite;
        [SerializeField, NotNull] private SpriteRenderer upperArmSprite;
        [SerializeField, NotNull] private SpriteRenderer lowerArmSprite;
        [SerializeField, NotNull] private SpriteRenderer upperLegSprite;
        [SerializeField, NotNull] private SpriteRenderer lowerLegSprite;

        public void Start() {
            var changeSpriteScript = GetComponentInChildren<BikerSpriteBindings>();
            if (changeSpriteScript == null) return;

            changeSprite(headSprite, changeSpriteScript.headSprite);
            changeSprite(bodySprite, changeSpriteScript.bodySprite);
            changeSprite(upperArmSprite, changeSpriteScript.upperArmSprite);
            changeSprite(lowerArmSprite, changeSpriteScript.lowerArmSprite);
            changeSprite(upperLegSprite, changeSpriteScript.upperLegSprite);
            changeSprite(lowerLegSprite, changeSpriteScript.lowerLegSprite);

            if (!changeSpriteScript.useBikerOffset) return;
            // Offsets need both joint binding components in the children, each carrying a
            // HingeJoint2D.
            ApplyOffSet(GetComponentInChildren<BikerArmJointBinding>().GetJoint(), changeSpriteScript.offSet.Arm);
            ApplyOffSet(GetComponentInChildren<BikerLegJointBinding>().GetJoint(), changeSpriteScript.offSet.Leg);
        }

        private void ApplyOffSet(HingeJoint2D joint, Vector2 offSet) {
            // Adds rather than sets, so it must run only once: an anchor of (0.2, -0.1) with
            // offset (0.05, 0) becomes (0.25, -0.1), and a second call would shift it again.
            joint.connectedAnchor = new Vector2(joint.connectedAnchor.x + offSet.x, joint.connectedAnchor.y + offSet.y);
        }

        private void changeSprite(SpriteRenderer sr, Sprite sprite) {
            if (sprite == null) return;
            sr.sprite = sprite;
        }
    }
}
