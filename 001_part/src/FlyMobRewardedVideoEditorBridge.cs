/*
 * Lets the ad code run in the editor without a native library. Each call only writes a debug log
 * line, IsLoaded always returns false, and no event ever reaches the listener.
 */
using UnityEngine;

public class FlyMobRewardedVideoEditorBridge : FlyMobRewardedVideoBaseBridge
{
    public FlyMobRewardedVideoEditorBridge(int zoneId, IFlyMobRewardedVideoBridgeListener listener): base(zoneId, listener){ 
        Debug.Log(string.Format("FlyMobRewardedVideoEditorBridge:Constructor(). You inited ad with zoneId {0}", zoneId));
    }

    public override void Load(){
        Debug.Log("FlyMobRewardedVideoEditorBridge:Load(). Ad should start loading on the device!");
    }

    public override void Show(){
        Debug.Log("FlyMobRewardedVideoEditorBridge:Show(). Ad with be shown on the device!");
    }

    public override bool IsLoaded(){
        return false;
    }

    public override void OnDestroy(){
        Debug.Log("FlyMobRewardedVideoEditorBridge:OnDestroy().");
    }
}
