/*
 * Shows the sprite for a finishing place once the given observable reports one.
 */
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Utils {
    class FinishPlaceCounter : MonoBehaviour {
        [SerializeField]
        Image image;

        [SerializeField]
        Sprite[] numbers;

        public void init(IObservable<FinishPlace> onRCFinished) {
            onRCFinished.subscribe(place => {
                // Places start at 1, so place 2 uses numbers[1], and numbers must hold a sprite
                // for every place that can arrive.
                image.sprite = numbers[(int) place.place - 1];
                if (Log.isDebug) Log.rdebug($"FinishPlaceCounter finished place: [{place}]");
                image.gameObject.SetActive(true);
            });
        }
    }
}
