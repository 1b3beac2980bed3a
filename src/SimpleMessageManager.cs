/*
 * Shows one shared message box with a body and a button caption; either button hides the box, then
 * runs its optional callback. Msg needs Awake to have set instance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SimpleMessageManager : MonoBehaviour
{
    public static SimpleMessageManager instance;

    public GameObject rootObject;
    public Text bodyText;
    public Text buttonText;
    public Button mainButton;
    public Button cancelButton;

    private void Awake()
    {
        instance = this;
    }

    public static void Msg(string bodyText, string buttonText, Action onAccept, Action onCancel = null)
    {
        instance.bodyText.text = bodyText;
        instance.buttonText.text = buttonText;
        // Removing old listeners first stops callbacks from earlier messages firing with the new
        // one.
        instance.mainButton.onClick.RemoveAllListeners();
        instance.mainButton.onClick.AddListener(() => { instance.rootObject.SetActive(false); if (onAccept != null) onAccept(); });
        instance.cancelButton.onClick.RemoveAllListeners();
        instance.cancelButton.onClick.AddListener(() => { instance.rootObject.SetActive(false); if (onCancel != null) onCancel(); });

        instance.rootObject.SetActive(true);
    }
}
