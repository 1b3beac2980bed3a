using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]

public class IntroSkipTextScript : MonoBehaviour {

  public IntroCameraEventScript gameLoadCaller;
  public UnityEngine.Playables.PlayableDirector director;
  Text skipText;
  Color maxColor;
  Color color;
  public float fadeInTime = 0.2f;
  public float stayTime = 1.3f;
  public float fadeOutTime = 1f;
  int clickCount;
  bool executed;

  void Start () {
    skipText = GetComponent<Text> ();
    maxColor = skipText.color;
    color = maxColor;
    color.a = 0f;
    skipText.color = color;
  }

  /// <summary>
  /// First tap shows the hint; a second tap before the hint starts fading skips the intro.
  /// </summary>
  void Update () {
    if (executed) {
      return;
    }

    if (Input.GetMouseButtonDown (0)) {
      clickCount++;
      if (clickCount == 1) {
        // Restarts the hint cycle if a previous fade is still running.
        StopAllCoroutines ();
        StartCoroutine (SkipRoutine ());
      } else if (clickCount == 2) {
        executed = true;
        color.a = 0f;
        skipText.color = color;
        StopAllCoroutines ();
        // Stops the timeline before loading the game so the cutscene ends now; executed stops any
        // later taps.
        director.Stop ();
        gameLoadCaller.TalkToLoadingObject ();
        return;

      }
    }
  }
  float timeNow {
    get {
      // Real time is used so the fade keeps running when timeScale is zero.
      return Time.realtimeSinceStartup;
    }
  }

  IEnumerator SkipRoutine () {
    float startTime = timeNow;
    while (timeNow <= startTime + fadeInTime) {
      float alpha = Mathf.Clamp01 ((timeNow - startTime) / fadeInTime);
      color.a = alpha;
      skipText.color = color;
      yield return null;
    }
    color.a = 1f;
    skipText.color = color;
    startTime = timeNow;

    while (timeNow <= startTime + stayTime) {
      yield return null;
    }

    // Tap count resets when fade out begins, so a tap during fade out starts a new cycle instead
    // of skipping.
    clickCount = 0;

    startTime = timeNow;
    while (timeNow <= startTime + fadeOutTime) {
      float alpha = 1 - Mathf.Clamp01 ((timeNow - startTime) / fadeOutTime);
      color.a = alpha;
      skipText.color = color;
      yield return null;
    }
    color.a = 0f;
    skipText.color = color;

  }
}
