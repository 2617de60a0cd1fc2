/*
 * Holds the scene references for one daily reward cell: active and passive backgrounds, a
 * checkmark and its box, coin and box reward tier objects, the day labels and a coin transfer
 * binding.
 */
using System.Collections.Generic;
using Assets.Code.Currency;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Daily {
	public class DailyRewardBinding : MonoBehaviour {

		public GameObject activeBackground;
		public GameObject passiveBackground;
		public GameObject checkmark;
		public GameObject checkmarkBox;
		public List<GameObject> coinRewardTiers;
		public List<GameObject> boxesRewardTiers;
		public Text dayText;
		public Text dayAmount;
		public CoinTransferBinding coinTransferBinding;
	}
}
