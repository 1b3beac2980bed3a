/*
 * Wires a button to a Facebook link share that grants a one-time reward on the first successful
 * share. The reward flag is a HardData keyed "FB_SHARE_FLAG", rebuilt on every enable. Before the
 * first reward, a click asks for confirmation through SimpleMessageManager; after it, a click
 * shares directly. Each outcome (rewarded, repeat, failure, dialogue opened, cancel) is reported
 * to CyneDorAnalyticsHandler.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Facebook.Unity;
using Fenrinex.NativePlugins;
using FishSpace;

public class FBShareControl : MonoBehaviour
{
    [SerializeField]
    Button fbBtn;
    HardData<bool> fbSharedOneTime;

    static Action nf;

    void RealShare(){
        FenrinexPlugins.social.facebook.ShareLink((success,errorIfAny)=>{
            if(success){
                // Only the first successful share rewards, and the flag is set before the reward
                // animation starts, so any later share reports a repeat.
                if(!fbSharedOneTime.value){
                    fbSharedOneTime.value = true;
                    Debug.LogWarning("5 gem rewarded!");
                    DailyRewardAnimator.instance.startshow(false);
                    CyneDorAnalyticsHandler.ReportFBShare(CyneDorAnalyticsHandler.Labels_FBShare.success_rewarded);
                }
                else{
                    Debug.LogWarning("No reward this time!");
                    CyneDorAnalyticsHandler.ReportFBShare(CyneDorAnalyticsHandler.Labels_FBShare.success_repeat);
                }
                // The panel hides after any successful share, rewarded or not; after a failed
                // share it stays visible.
                gameObject.SetActive(false);
            }else{
                Debug.LogWarning("share fail, do not give reward!");
                CyneDorAnalyticsHandler.ReportFBShare(CyneDorAnalyticsHandler.Labels_FBShare.failure);
            }
        });
    }

    void OnEnable(){
        fbSharedOneTime = new HardData<bool>("FB_SHARE_FLAG",false);
        // Clearing listeners first keeps repeated enables from stacking handlers, which would
        // start several shares per click.
        fbBtn.onClick.RemoveAllListeners();
        fbBtn.onClick.AddListener(()=>{
            if(fbSharedOneTime.value){
                CyneDorAnalyticsHandler.ReportFBShare(CyneDorAnalyticsHandler.Labels_FBShare.dialogue_opened);
                RealShare();
            }else{
                SimpleMessageManager.Msg("Share on FB and get 5 gems?","Yes",()=>{
                    CyneDorAnalyticsHandler.ReportFBShare(CyneDorAnalyticsHandler.Labels_FBShare.dialogue_opened);
                    RealShare();
                },()=>{
                    CyneDorAnalyticsHandler.ReportFBShare(CyneDorAnalyticsHandler.Labels_FBShare.click_cancel);
                });
            }
        });
    }
}
