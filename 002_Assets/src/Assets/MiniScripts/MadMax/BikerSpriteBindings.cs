/*
 * Holds the replacement sprites and optional arm and leg offsets that SwapBikerSprites reads from
 * its children; a null sprite leaves that part unchanged.
 */
using AdvancedInspector;
using UnityEngine;

namespace Assets.MiniScripts.MadMax {
    internal class BikerSpriteBindings : MonoBehaviour {
		[System.Serializable]
		public struct BikerOffSet {
			public Vector2 Arm;
			public Vector2 Leg;
		}

		/// <summary>
		/// When true, SwapBikerSprites adds offSet to the hinge anchors; UseBikerOffset is passed
		/// to Inspect on offSet.
		/// </summary>
		[SerializeField]
        public bool useBikerOffset;
		[SerializeField, Inspect(nameof(UseBikerOffset))]
		public BikerOffSet offSet;
        public Sprite headSprite;
        public Sprite bodySprite;
        public Sprite lowerLegSprite;
        public Sprite upperLegSprite;
        public Sprite lowerArmSprite;
        public Sprite upperArmSprite;

        private bool UseBikerOffset() => useBikerOffset;
    }
}
