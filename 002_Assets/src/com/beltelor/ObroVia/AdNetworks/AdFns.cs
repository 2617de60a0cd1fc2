/*
 * Declares delegate shapes for ad calls: a banner check, interstitial show and cache, and
 * incentivized shows that return a Future of bool, one of them internal.
 */
namespace com.beltelor.ObroVia.AdNetworks;
using com.beltelor.LORVARELLib.Concurrent;

public delegate bool HasBannerFn();

public delegate void ShowInterstitialFn();

public delegate void TryCacheInterstitialFn();

public delegate Future<bool> ShowIncentivizedFn();

internal delegate Future<bool> InternalShowIncentivizedFn();
