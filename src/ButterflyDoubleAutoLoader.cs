using UnityEngine;
using UnityEngine.UI;

public class ButterflyDoubleAutoLoader : ButterflyCountAutoLoader {

    /// <summary>
    /// Follows the fireflies collected in the current run instead of the overall balance.
    /// </summary>
    protected override void FireFlyUpdateloader()
    {
        PlayerManager.instance.playerActionHasChangedFireflyCountOfThisRun += UpdateFireFlyUIText;
        runningFF =  PlayerManager.instance.GetFireflyCollectedOnThisRun();
    }
    protected override int FollowedCount() => PlayerManager.instance.GetFireflyCollectedOnThisRun();
}
