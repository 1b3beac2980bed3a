/*
 * A breakable box that, on each level reset, appears as a daily reward once enough time has passed
 * since the last claim (one day, or one minute in test mode), and hides otherwise. Start records
 * the spawn position, runs OnReset once and subscribes it to the reset event. OnReset chooses
 * which handler onBreak will run. When the player's attacker hits the box, that handler runs, the
 * box hides, and a hit sound and particles play.
 */
using FishSpace;
using TelnoDex;
using Fenrinex.NativePlugins;
using System;
using System.Collections;
using UnityEngine;

public class RewardBox : MonoBehaviour, IHitable, IDestructible
{
    public GameObject visualDR;
    public GameObject visualFB;
    private HardData<DateTime> lastTime;
    private HardData<bool> fbSharedOneTime;
    private bool isDailyReward;
    private bool isSocial;
    private Action onBreak;
    private Vector3 initialPos;
    private static bool lastWasDailyReward = false;
    private void OnReset()
    {
        // During the tutorial the box is hidden and none of the reward state is loaded.
        if (TutorialScript.isTutorialRunning)
        {
            this.gameObject.SetActive(false);
            return;
        }
        // The default date lies far in the past, so when no stored claim date is found the
        // elapsed-time check passes at once.
        lastTime = new HardData<DateTime>("LAST_CLAIM_DATE_DAILYREWARD", new DateTime(1920, 06, 06));
        fbSharedOneTime = new HardData<bool>("FB_SHARE_FLAG", false);

        // Example: a claim 23 hours ago gives TotalDays of about 0.96, so the box is not eligible
        // outside test mode; in test mode it is eligible after one minute.
        isDailyReward = PushManager.instance.IsTestMode ? Has1minpassed(lastTime.value, DateTime.Now) : Has24HoursPassed(lastTime.value, DateTime.Now);
        isSocial=false;
        if (isDailyReward)
        {
            this.gameObject.SetActive(true);
            visualDR.SetActive(true);
            visualFB.SetActive(false);
            onBreak = OnDR;
            lastWasDailyReward = true;
        }
        else
        {
            lastWasDailyReward = false;
        }
        if (isSocial)
        {
            visualDR.SetActive(false);
            visualFB.SetActive(true);
            onBreak = OnFB;
        }
        // With neither reward chosen the box stays hidden until a later reset finds it eligible.
        if(isDailyReward==false&&isSocial==false)
        {
            this.gameObject.SetActive(false);
        }
        // Puts the box back at the spawn position captured in Start, ready for the next attempt.
        transform.position = initialPos;
    }
    void Start()
    {
        // This must run before OnReset, which writes initialPos back to the transform.
        initialPos = transform.position;
        OnReset();
        ReferenceHub.instance.resetManager.onGameSceneReset += OnReset;
    }

    void OnFB()
    {
        // Opens the share dialogue half a second after the break.
        Centralizer.Add_DelayedMonoAct(this,FBDialogue,0.5f,true);
    }
    void FBDialogue()
    {
        SimpleMessageManager.Msg("Share on FB and get 5 gems?", "Yes", () =>
        {
            CyneDorAnalyticsHandler.ReportFBShare(CyneDorAnalyticsHandler.Labels_FBShare.dialogue_opened);
            Fenrinex.NativePlugins.FenrinexPlugins.social.facebook.ShareLink((bool success, string errorIfAny) =>
            {
                if (success)
                {
                    // Only the first successful share pays out, because the flag is set before the
                    // reward shows; later shares are only reported as repeats.
                    if (fbSharedOneTime.value == false)
                    {
                        fbSharedOneTime.value = true;
                        Debug.LogWarning("5 gem rewarded!");
                        DailyRewardAnimator.instance.startshow(false);
                        CyneDorAnalyticsHandler.ReportFBShare(CyneDorAnalyticsHandler.Labels_FBShare.success_rewarded);
                    }
                    else
                    {
                        Debug.LogWarning("No reward this time!");
                        CyneDorAnalyticsHandler.ReportFBShare(CyneDorAnalyticsHandler.Labels_FBShare.success_repeat);
                    }
                    this.gameObject.SetActive(false);
                }
                else
                {
                    Debug.LogWarning("share fail, do not give reward!");
                    CyneDorAnalyticsHandler.ReportFBShare(CyneDorAnalyticsHandler.Labels_FBShare.failure);
                }
            });
        }, () =>
        {
            CyneDorAnalyticsHandler.ReportFBShare(CyneDorAnalyticsHandler.Labels_FBShare.click_cancel);
        });
    }
    void OnDR()
    {
        CyneDorAnalyticsHandler.Report_DailyRewardAccess();
        // Eligibility is checked again at break time, since the clock has moved on since OnReset
        // ran.
        if (PushManager.instance.IsTestMode ? Has1minpassed(lastTime.value, DateTime.Now) : Has24HoursPassed(lastTime.value, DateTime.Now))
        {
            // Storing the claim time restarts the wait, so the next reset hides the box.
            lastTime.value = DateTime.Now; 
            Debug.Log("reward given");
            PushManager.instance.SchedulePush();
            DailyRewardAnimator.instance.startshow(true);
        }
        else
        {
            Debug.Log("reward cannot be given");
        }
    }
     
    bool Has24HoursPassed(DateTime t1, DateTime t2)
    {
        // Fractional days are used, so exactly 24 hours qualifies; a clock set backwards gives a
        // negative span and no reward.
        return (t2 - t1).TotalDays >= 1;
    }
    bool Has1minpassed(DateTime t1, DateTime t2)
    {
        return (t2 - t1).TotalMinutes >= 1;
    }

    IEnumerator OnHitCo()
    {
        this.gameObject.SetActive(false);
        yield return null;
    }

    GameObject IHitable.GetGO()
    {
        return this.gameObject;
    }

    int IHitable.GetScore()
    {
        return 0;
    }

    int IHitable.GetBounty()
    {
        return 0;
    }

    float IHitable.MaxHitDistance()
    {
        return 10000;
    }

    void IHitable.TakeAttackHit(Dir dir, IAttacker attacker)
    {
        // Only the player's attacker can break the box; hits from any other attacker are ignored.
        if (attacker != PlayerManager.playerAttacker)
            return;
        LevelManager.ReportKickOffeEvent(attacker);
        // onBreak stays null until OnReset picks a reward; after it runs the box hides, and the
        // sound and particles play at its position.
        if (onBreak != null) onBreak();
        this.gameObject.SetActive(false);
        SoundKeeper.PlayHitSound(HitAudioType.Hit_Cart, transform.position);
        LevelManager.instance.assets.blockBreakDefaultParticle.Play(transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity,4);
    }

    float IHitable.xPosition
    {
        get { return transform.position.x; }
    }

    void IDestructible.SelfDestruct()
    {
        return;
    }
}
