using UnityEngine;

/// <summary>
/// A loading overlay shown while a purchase runs.
/// </summary>
public class LoadIndicator : MonoBehaviour {

    [SerializeField]
    GameObject overlay;

    static LoadIndicator instance;

    private void Awake() {
        instance = this;
        overlay.SetActive(false);
    }

    public static void SetState(bool show) {
        if (instance != null) {
            instance.overlay.SetActive(show);
        }
    }
}
