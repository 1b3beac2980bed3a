using UnityEngine;
using UnityEngine.UI;
using TelnoDex;

[RequireComponent(typeof(Text))]
public class ButterflyCountAutoLoader : MonoBehaviour {

  Text valueText;
  [SerializeField] ParticleSystem ffCountChangeParticle;
  [SerializeField] Animator fireFlyCountTextAnim;
  [SerializeField] Animator fireFlyCountImageAnim;
  [SerializeField] float fireflyNormalSpeedMult;
  [SerializeField] float fireflyFastSpeedMult;
  Color basic;
  [SerializeField] Color alt;
  int startFF;
  int targetFF;
  protected int runningFF;
  bool ffCountUpdateIsBz;
  bool isalt;

  void Start () {
    FireFlyUpdateloader ();
    basic = valueText.color;
  }
  void OnDestroy () {
    if (PlayerManager.instance != null) {
      // Whichever count FireFlyUpdateloader followed.
      PlayerManager.instance.playerActionHasChangedFireflyCount -= UpdateFireFlyUIText;
      PlayerManager.instance.playerActionHasChangedFireflyCountOfThisRun -= UpdateFireFlyUIText;
    }
  }
  protected virtual void FireFlyUpdateloader () {
    PlayerManager.instance.playerActionHasChangedFireflyCount += UpdateFireFlyUIText;
    runningFF = PlayerManager.GetFireflyBalance ();

  }
  void FireFlyUpdate (int value) {
    valueText.text = value.ToString ();
  }
  void OnEnable () {
    if (valueText == null)
      valueText = GetComponent<Text> ();
    startFF = targetFF = runningFF = FollowedCount ();
    valueText.text = runningFF.ToString ();
  }
  protected virtual int FollowedCount () => PlayerManager.GetFireflyBalance ();
  /// <summary>
  /// Counter animation: each change restarts from the currently shown value and counts toward the
  /// new total over one second.
  /// </summary>
  protected void UpdateFireFlyUIText (int ffcount) {
    // incase the gameobject is disabled go to update text directly
    if (!this.gameObject.activeInHierarchy) {
      valueText.text = ffcount.ToString ();
      return;
    }
    // Repeated events with the same total do nothing, which avoids replaying the particle and
    // animation.
    if (ffcount == targetFF) {
      return;
    }

    if (ffCountChangeParticle) {
      ffCountChangeParticle.Play ();
    }
    var incrs = ffcount >= runningFF;
    startFF = runningFF;
    targetFF = ffcount;
    // A change that arrives mid-animation only retargets start and target; the running schedule
    // picks up the new values on its next step.
    if (!ffCountUpdateIsBz) {
      ffCountUpdateIsBz = true;

      if (fireFlyCountImageAnim && fireFlyCountImageAnim.gameObject.activeInHierarchy) {
        fireFlyCountImageAnim.SetFloat ("speed", fireflyFastSpeedMult);
      }
      var totalTime = 1f;
      var loopCount = 20;
      // Steps 1 to 19 run every 0.05 s; e.g. 100 to 140 shows 102, 104 and so on, and the final
      // act at 1 s writes 140.
      for (int i = 1; i < loopCount; i++) {
        var j = i;
        Centralizer.Add_DelayedMonoAct (this, delegate {
          // The color flash from alt back to basic plays only when the count goes down.
          if (!incrs) {
            lerptextcolor ((float) j / loopCount);
          }

          UpdateFireflyCountNow ((float) j / loopCount);
        }, (i * totalTime) / loopCount);
      }
      Centralizer.Add_DelayedMonoAct (this, delegate {
        UpdateFireflyCountNow (1);
        ffCountUpdateIsBz = false;
        valueText.color = basic;
        if (fireFlyCountImageAnim && fireFlyCountImageAnim.gameObject.activeInHierarchy) {
          fireFlyCountImageAnim.SetFloat ("speed", fireflyNormalSpeedMult);
        }
      }, totalTime);
    }

  }
  void UpdateFireflyCountNow (float step) {
    // The cast truncates toward zero, so middle steps can lag by one; step 1 always gives the
    // exact target.
    runningFF = (int) Mathf.Lerp (startFF, targetFF, step);
    if (this.gameObject) {
      valueText.text = runningFF.ToString ();
      if (fireFlyCountTextAnim && fireFlyCountTextAnim.gameObject.activeInHierarchy) {
        fireFlyCountTextAnim.SetTrigger ("pop");
      }
    }

  }

  void lerptextcolor (float step) {
    valueText.color = Color.Lerp (alt, basic, step);
    isalt = !isalt;
  }
}
