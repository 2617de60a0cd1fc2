/*
 * Declares a listener with six events, each carrying a string, for reward confirmation, close,
 * ready, unavailable, shown and clicked, and an API that loads by zone and shows by target.
 */
namespace com.beltelor.ObroVia.AdNetworks;
using System;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

public interface MediabrixAdEventListener {
  event Act<string> adRewardConfirmation;
  event Act<string> adClosed;
  event Act<string> adReady;
  event Act<string> adUnavailable;
  event Act<string> adShown;
  event Act<string> adClicked;
}

public interface IMediabrixAPI {
  void load(string zone);
  void show(string target);
}
