/*
 * Drives a native Java rewarded-video object from C#: the constructor creates it for the zone with
 * the current Unity activity and registers one runnable per ad event, and each runnable runs a
 * protected action that forwards to a base-class notifier. Load, Show and IsLoaded are direct Java
 * calls on that object, so they need it to still exist. OnDestroy, which Dispose also calls,
 * replaces every event with an empty runnable before it destroys and releases the Java object.
 */
using UnityEngine;

public class FlyMobRewardedVideoAndroidBridge : FlyMobRewardedVideoBaseBridge, System.IDisposable
{
    AndroidJavaObject flyMobRewardedVideo = null;

    public FlyMobRewardedVideoAndroidBridge(int zoneId, IFlyMobRewardedVideoBridgeListener listener) : base(zoneId, listener)
    {
        // The Java object must be created before the AssignEvent calls below, because each of them
        // calls a setter on it.
        flyMobRewardedVideo = new AndroidJavaObject(
            "com.flymob.sdk.common.ads.unity.FlyMobRewardedVideoUnityBridge",
            activity, zoneId
        );

        AssignEvent("setLoadedListener", () => RunAction(LoadedAction));
        AssignEvent("setFailedListener", () => RunAction(FailedAction));
        AssignEvent("setShownListener", () => RunAction(ShownAction));
        AssignEvent("setClosedListener", () => RunAction(ClosedAction));
        AssignEvent("setStartedListener", () => RunAction(StartedAction));
        AssignEvent("setCompletedListener", () => RunAction(CompletedAction));
        AssignEvent("setExpiredListener", () => RunAction(ExpiredAction));
    }

    protected void LoadedAction()
    {
        notifyLoaded();
    }

    protected void FailedAction()
    {
        notifyFailed();
    }

    protected void ShownAction()
    {
        notifyShown();
    }

    protected void ClosedAction()
    {
        notifyClosed();
    }

    protected void StartedAction()
    {
        notifyStarted();
    }

    protected void CompletedAction()
    {
        notifyCompleted();
    }

    protected void ExpiredAction()
    {
        notifyExpired();
    }

    /// <summary>
    /// Wraps the delegate in an AndroidJavaRunnable and hands it to the named Java setter; with a
    /// null delegate the runnable does nothing when run, which is how OnDestroy silences events.
    /// </summary>
    protected void AssignEvent(string setter, System.Action listener)
    {
        AndroidJavaRunnable runnable = new AndroidJavaRunnable(() =>
        {
            if (listener != null)
                listener();
        });

        flyMobRewardedVideo.Call(setter, runnable);
    }

    protected void RunAction(System.Action action)
    {
        if (action != null)
        {
            action();
        }
    }

    public override void Load()
    {
        flyMobRewardedVideo.Call("load");
    }

    public override void Show()
    {
        flyMobRewardedVideo.Call("show");
    }

    public override bool IsLoaded()
    {
        return flyMobRewardedVideo.Call<bool>("isLoaded");
    }

    /// <summary>
    /// The null check and the reset to null at the end make a second call, such as Dispose after
    /// OnDestroy, do nothing.
    /// </summary>
    public override void OnDestroy()
    {
        if (flyMobRewardedVideo != null)
        {
            AssignEvent("setLoadedListener", null);
            AssignEvent("setFailedListener", null);
            AssignEvent("setShownListener", null);
            AssignEvent("setClosedListener", null);
            AssignEvent("setStartedListener", null);
            AssignEvent("setCompletedListener", null);
            AssignEvent("setExpiredListener", null);

            flyMobRewardedVideo.Call("onDestroy");
            flyMobRewardedVideo.Dispose();
            flyMobRewardedVideo = null;
        }
    }

    /// <summary>
    /// Static, so UnityPlayer.currentActivity is fetched once and shared by every bridge instance.
    /// </summary>
    static AndroidJavaObject _activity = null;
    AndroidJavaObject activity
    {
        get
        {
            if (_activity == null)
            {
                AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                _activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity");
            }
            return _activity;
        }
    }

    public void Dispose()
    {
        OnDestroy();
    }
}
