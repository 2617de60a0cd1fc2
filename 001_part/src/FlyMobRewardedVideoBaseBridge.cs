/// <summary>
/// Holds the zone id and a single listener for a platform bridge, and leaves Load, Show, IsLoaded
/// and OnDestroy to subclasses. Subclasses report native ad events through the protected notify
/// methods. Each of these calls the matching listener method only when a listener was given, so a
/// null listener turns every event into a no-op.
/// </summary>
public abstract class FlyMobRewardedVideoBaseBridge: IFlybMobRewardedVideoBridge
{
    protected int zoneId;
    IFlyMobRewardedVideoBridgeListener listener;

    public FlyMobRewardedVideoBaseBridge(int zoneId, IFlyMobRewardedVideoBridgeListener listener)
    {
        this.zoneId = zoneId;
        this.listener = listener;
    }

    public abstract void Load ();
    public abstract void Show ();
    public abstract bool IsLoaded ();
    public abstract void OnDestroy ();

    protected void notifyLoaded()
    {
        if (listener != null)
        {
            listener.Loaded();
        }
    }

    protected void notifyFailed()
    {
        if (listener != null)
        {
            listener.Failed();
        }
    }

    protected void notifyShown()
    {
        if (listener != null)
        {
            listener.Shown();
        }
    }

    protected void notifyClosed()
    {
        if (listener != null)
        {
            listener.Closed();
        }
    }

    protected void notifyStarted()
    {
        if (listener != null)
        {
            listener.Started();
        }
    }

    protected void notifyCompleted()
    {
        if (listener != null)
        {
            listener.Completed();
        }
    }

    protected void notifyExpired()
    {
        if (listener != null)
        {
            listener.Expired();
        }
    }
}
