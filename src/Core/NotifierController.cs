using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>A toast with a title and a body that hides itself after a while.</summary>
public class NotifierController : MonoBehaviour {
    static NotifierController instance;

    [SerializeField] GameObject toast;
    [SerializeField] Text titleText;
    [SerializeField] Text bodyText;

    void Awake() { instance = this; }

    public static void ShowNotification(string title, string body, float seconds) {
        if (instance == null) { return; }
        instance.titleText.text = title;
        instance.bodyText.text = body;
        instance.toast.SetActive(true);
        instance.StopAllCoroutines();
        instance.StartCoroutine(instance.HideAfter(seconds));
    }

    // Real time, so the toast also goes while a menu stops time.
    IEnumerator HideAfter(float seconds) {
        yield return new WaitForSecondsRealtime(seconds);
        toast.SetActive(false);
    }
}
