/*
 * Turns string event codes into typed C# events. The method is reached by name rather than from C#
 * code, which is what its UsedImplicitly mark says. Each code is first passed to eventReceived and
 * then matched against a fixed list of exact codes, so unknown codes reach only eventReceived. The
 * reward-info code is matched by prefix because it also carries an amount and a currency,
 * separated by pipes.
 */
using System;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using JetBrains.Annotations;
using UnityEngine;

namespace com.beltelor.ObroVia.AdNetworks {
  public class AppLovinCallbacks : MonoBehaviour {
    [UsedImplicitly]
    void onAppLovinEventReceived(string evt) {
      // This runs before the matching below, so listeners here also see codes that no specific
      // event handles.
      eventReceived?.Invoke(evt);
      if (evt == "LOADEDINTER") onInterstitialLoad?.Invoke(true);
      else if (evt == "LOADINTERFAILED") onInterstitialLoad?.Invoke(false);
      else if (evt == "LOADEDREWARDED") onRewardedLoad?.Invoke(true);
      else if (evt == "LOADREWARDEDFAILED") onRewardedLoad?.Invoke(false);
      else if (evt == "DISPLAYEDINTER") onInterstitialDisplayed?.Invoke();
      else if (evt == "DISPLAYEDREWARDED") onRewardedDisplayed?.Invoke();
      else if (evt == "CLICKED") onAdClicked?.Invoke();
      else if (evt == "HIDDENINTER") onInterstitialHidden?.Invoke();
      else if (evt == "HIDDENREWARDED") onRewardedHidden?.Invoke();
      else if (evt == "VIDEOBEGAN") onVideoBegan?.Invoke();
      else if (evt == "VIDEOSTOPPED") onVideoStopped?.Invoke();
      else if (evt == "REWARDAPPROVED") onRewardApproved?.Invoke();
      else if (evt == "REWARDREJECTED") onRewardRejected?.Invoke();
      else if (evt == "REWARDTIMEOUT") onRewardTimeout?.Invoke();
      else if (evt == "USERCLOSEDEARLY") onUserClosedEarly?.Invoke();
      else if (evt.StartsWith("REWARDINFOAPPROVED")) {
        // No nice way to pass in params - they are separated with a pipe
        var split = evt.Split('|');
        // For example, "REWARDINFOAPPROVED|10|coins" splits into three parts: index 1 is the
        // amount "10" and index 2 is the currency "coins".
        var amountStr = split[1];
        // parseInt returns an Either: Left means the amount could not be parsed, and Right holds
        // the int that is read below through rightValue.get.
        var amountE = amountStr.parseInt();
        // When parsing fails, the event is only logged and onRewardInfoApproved is not raised.
        if (amountE.isLeft)
          Log.warn($"Can't parse amount from '{evt}': {amountE}");
        else {
          var currency = split[2];
          onRewardInfoApproved?.Invoke(amountE.rightValue.get, currency);
        }
      }
    }

    /// <summary>
    /// Signature for the one event that carries data parsed from the code string: the amount as an
    /// int and the currency text.
    /// </summary>
    public delegate void RewardInfoApproved(int amount, string currency);

    public event Action<string> eventReceived;
    public event Action<bool> onInterstitialLoad;
    public event Action<bool> onRewardedLoad;
    public event Action onInterstitialDisplayed;
    public event Action onRewardedDisplayed;
    public event Action onAdClicked;
    public event Action onInterstitialHidden;
    public event Action onRewardedHidden;
    public event Action onVideoBegan;
    public event Action onVideoStopped;
    public event Action onRewardApproved;
    public event Action onRewardRejected;
    public event Action onRewardTimeout;
    public event Action onUserClosedEarly;
    public event RewardInfoApproved onRewardInfoApproved;
  }
}
