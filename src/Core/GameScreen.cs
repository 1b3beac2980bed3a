using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A screen of UIHub that shows its view on Load and closes by its back button: hides the view
/// and tells the hub.
/// </summary>
public abstract class GameScreen : MonoBehaviour, IGameScreen {
    [SerializeField] GameObject view;
    [SerializeField] Button backButton;
    Action onClose;

    public abstract ScreenType screenType { get; }

    void Awake() {
        backButton.onClick.AddListener(Close);
    }

    public void Load(int stateCode, Action onClose) {
        this.onClose = onClose;
        view.SetActive(true);
    }

    public void Close() {
        // Only the screen on top of the stack closes.
        if (UIHub.currentScreenType != screenType) { return; }
        view.SetActive(false);
        UIHub.UnloadLast();
        if (onClose != null) { onClose(); }
    }
}
