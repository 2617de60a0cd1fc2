using System.Collections.Generic;

public class FlyMobRewardedVideo: IFlybMobRewardedVideoBridge, IFlyMobRewardedVideoBridgeListener
{
    FlyMobRewardedVideoBaseBridge bridge;

    HashSet<IFlyMobRewardedVideoListener> listeners = new HashSet<IFlyMobRewardedVideoListener>();

    public FlyMobRewardedVideo (int zoneId)
    {
        #if UNITY_ANDROID
        bridge = new FlyMobRewardedVideoAndroidBridge(zoneId, this);
        #endif
    }

    public void Load ()
    {
        bridge.Load();
    }

    public void Show ()
    {
        bridge.Show();
    }

    public void OnDestroy ()
    {
        bridge.OnDestroy();
    }

    public bool IsLoaded ()
    {
        return bridge.IsLoaded();
    }

    public void Loaded ()
    {
        notifyLoaded();
    }

    public void Failed ()
    {
        notifyFailed();
    }

    public void Shown ()
    {
        notifyShown();
    }

    public void Closed ()
    {
        notifyClosed();
    }

    public void Started()
    {
        notifyStarted();
    }

    public void Completed ()
    {
        notifyCompleted();
    }

    public void Expired ()
    {
        notifyExpired();
    }

    public void AddListener (IFlyMobRewardedVideoListener listener)
    {
        listeners.Add(listener);
    }

    public void RemoveListener (IFlyMobRewardedVideoListener listener)
    {
        listeners.Remove(listener);
    }

    //methods to call broadcast events
    void notifyLoaded()
    {
        foreach (IFlyMobRewardedVideoListener listener in listeners)
        {
            listener.FlyMobRewardedVideoLoaded();
        }
    }

    void notifyFailed()
    {
        foreach (IFlyMobRewardedVideoListener listener in listeners)
        {
            listener.FlyMobRewardedVideoFailed();
        }
    }

    void notifyShown()
    {
        foreach (IFlyMobRewardedVideoListener listener in listeners)
        {
            listener.FlyMobRewardedVideoShown();
        }
    }

    void notifyClosed()
    {
        foreach (IFlyMobRewardedVideoListener listener in listeners)
        {
            listener.FlyMobRewardedVideoClosed();
        }
    }

    void notifyStarted()
    {
        foreach (IFlyMobRewardedVideoListener listener in listeners)
        {
            listener.FlyMobRewardedVideoStarted();
        }
    }

    void notifyCompleted()
    {
        foreach (IFlyMobRewardedVideoListener listener in listeners)
        {
            listener.FlyMobRewardedVideoCompleted();
        }
    }

    void notifyExpired()
    {
        foreach (IFlyMobRewardedVideoListener listener in listeners)
        {
            listener.FlyMobRewardedVideoExpired();
        }
    }
}
