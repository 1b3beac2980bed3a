using UnityEngine;
using UnityEngine.UI;
using TelnoDex;

[RequireComponent(typeof(Text))]
public class GemCountAutoLoader : MonoBehaviour {

  Text valueText;
  [SerializeField] Animator gemCountTextAnim;
  Color basic;
  [SerializeField] Color alt;
  int startGem;
  int targetGem;
  int runningGem;
  bool gemCountUpdateIsBz;

  void Start () {
    PlayerManager.instance.playerActionHasChangedGemCount += UpdateGemUIText;
    runningGem = PlayerManager.GetGemBalance ();
    basic = valueText.color;
  }
  void OnDestroy () {
    if (PlayerManager.instance != null)
      PlayerManager.instance.playerActionHasChangedGemCount -= UpdateGemUIText;
  }
  void GemUpdate (int value, int change) {
    valueText.text = value.ToString ();
  }
  void OnEnable () {
    if (valueText == null)
      valueText = GetComponent<Text> ();
    startGem = targetGem = runningGem = PlayerManager.GetGemBalance ();
    valueText.text = runningGem.ToString ();
  }
  /// <summary>
  /// Same one-second, twenty-step counter as the firefly loader, without the particle or image
  /// speed change.
  /// </summary>
  void UpdateGemUIText (int gemcount, int gemdelta) {

    // incase the gameobject is disabled go to update text directly
    if (!this.gameObject.activeInHierarchy) {
      valueText.text = gemcount.ToString ();
      return;
    }
    // Identical totals are ignored so the animation does not restart.
    if (gemcount == targetGem) {
      return;
    }


    // A drop in gems is shown with the color flash; a rise only counts up.
    var incrs = gemcount >= runningGem;
    startGem = runningGem;
    targetGem = gemcount;
    // While an animation is running, only the target moves; no second schedule is added.
    if (!gemCountUpdateIsBz) {
      gemCountUpdateIsBz = true;
      var totalTime = 1f;
      var loopCount = 20;
      for (int i = 1; i < loopCount; i++) {
        var j = i;
        Centralizer.Add_DelayedMonoAct (this, delegate {
          if (!incrs) {
            lerptextcolor ((float) j / loopCount);
          }

          UpdateGemCountNow ((float) j / loopCount);
        }, (i * totalTime) / loopCount);
      }
      Centralizer.Add_DelayedMonoAct (this, delegate {
        UpdateGemCountNow (1);
        gemCountUpdateIsBz = false;
        Debug.Log ("currently in final step " + loopCount);
        valueText.color = basic;
      }, totalTime);
    }

  }
  void UpdateGemCountNow (float step) {
    // Example: 50 to 30 at step 0.5 gives 40; the cast truncates fractional values.
    runningGem = (int) Mathf.Lerp (startGem, targetGem, step);

    if (this.gameObject) {
      valueText.text = runningGem.ToString ();
      if (gemCountTextAnim && gemCountTextAnim.gameObject.activeInHierarchy) {
        gemCountTextAnim.SetTrigger ("pop");
      }
    }

  }

  void lerptextcolor (float step) {
    valueText.color = Color.Lerp (alt, basic, step);
  }
}
