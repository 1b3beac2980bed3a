/*
 * Sells three gem packs through the in-app purchase system and shows their localized prices.
 * OnEnable wires each button to a shared flow: it disables the button, reports the click after a
 * short realtime wait, then calls BuyProduct. BuyProduct's callback re-enables the button and
 * credits gems on success. Update polls until the store reports a stable player localization,
 * filling the price labels once it does and retrying every few seconds before then.
 */
using UnityEngine;
using Fenrinex.IAP;
using Fenrinex.NativePlugins;
using UnityEngine.UI;

public class GemBuyControl : MonoBehaviour {

    [SerializeField]
    Button gem10Btn;
    [SerializeField]
    Button gem25Btn;
    [SerializeField]
    Button gem60Btn;
    [SerializeField]
    GameObject loader;

    [SerializeField]
    string gem10ID;
    [SerializeField]
    string gem25ID;
    [SerializeField]
    string gem60ID;

    [SerializeField]
    Text gem10localCurrencyTxt;
    [SerializeField]
    Text gem25localCurrencyTxt;
    [SerializeField]
    Text gem60localCurrencyTxt;

    /// <summary>
    /// Set once prices are written after localization became stable, which stops Update from
    /// polling.
    /// </summary>
    bool hasTxtBeenUpdated;
    float timer;
    /// <summary>
    /// Seconds of unscaled time between price refreshes while localization is not yet stable.
    /// </summary>
    const float locCurTxtInterval = 3;

    private void Start() {
        hasTxtBeenUpdated = false;
        timer = 0;
        Debug.Log("obj is: " + gameObject.name);
    }

    /// <summary>
    /// Each label is overwritten only when the store returns a non-empty price, so a null or empty
    /// result keeps the label's previous text.
    /// </summary>
    void UpdateLocalCurrentyTxt() {
        Debug.Log("init event has been called");
        var price = InAppPurchaseSystem.GetLocalCurrencyForProductID(gem10ID);
        if (!string.IsNullOrEmpty(price)) {
            gem10localCurrencyTxt.text = price;
        }

        price = InAppPurchaseSystem.GetLocalCurrencyForProductID(gem25ID);
        if (!string.IsNullOrEmpty(price)) {
            gem25localCurrencyTxt.text = price;
        }

        price = InAppPurchaseSystem.GetLocalCurrencyForProductID(gem60ID);
        if (!string.IsNullOrEmpty(price)) {
            gem60localCurrencyTxt.text = price;
        }
    }

    private void Update() {
        if (!hasTxtBeenUpdated) {
            if (InAppPurchaseSystem.IsPlayerLocalizationStable) {
                UpdateLocalCurrentyTxt();
                hasTxtBeenUpdated = true;
                timer = 0;
            } else {
                // Unscaled time keeps counting even while BuyProduct has set Time.timeScale to 0.
                // For example, at 3.02 accumulated seconds the timer exceeds 3, resets to 0 and
                // the prices are refreshed.
                timer += Time.unscaledDeltaTime;
                if (timer > locCurTxtInterval) {
                    timer = 0;
                    UpdateLocalCurrentyTxt();
                }
            }
        }
    }

    private void OnEnable() {
        Link(gem10Btn, 10, CyneDorAnalyticsHandler.Actions_InApp.gembox10, gem10ID);
        Link(gem25Btn, 25, CyneDorAnalyticsHandler.Actions_InApp.gembox25, gem25ID);
        Link(gem60Btn, 60, CyneDorAnalyticsHandler.Actions_InApp.gembox60, gem60ID);
    }

    void Link(Button b, int gemCount, CyneDorAnalyticsHandler.Actions_InApp iapMode, string productID) {
        // Clearing first keeps repeated OnEnable calls from stacking duplicate purchase listeners
        // on the same button.
        b.onClick.RemoveAllListeners();
        b.onClick.AddListener(() => {
            // The button stays disabled until the purchase callback runs, which blocks repeat taps
            // during a purchase.
            b.interactable = false;
            SingleTaskAtATimeWait.WaitRealtime(0.08f, () => {
                CyneDorAnalyticsHandler.ReportIAP(iapMode,
                    CyneDorAnalyticsHandler.Labels_InApp.clicked);
                Debug.Log("will try to buy 10 heart!");
                BuyProduct(productID, gemCount, iapMode, () => {
                    b.interactable = true;
                });
            });
        });
    }

    void BuyProduct(string id, int gemCount, CyneDorAnalyticsHandler.Actions_InApp iapMode, System.Action OnComplete) {
        Time.timeScale = 0;
        Debug.Log("buy call for productID: " + id);
        LoadIndicator.SetState(true);
        InAppPurchaseSystem.BuyProduct(id, IAPOrigin.FromShop, (bool success, string productID) => {
            LoadIndicator.SetState(false);
            Debug.Log("loading graphics will be off now!");
            // This runs before the result check, so the button is re-enabled on both success and
            // failure.
            OnComplete?.Invoke();
            if (success) {
                // Gems are credited by matching the returned product ID against these literal IDs.
                // Any other ID adds no gems but is still reported as a success.
                if (productID == "heart_10_prod") {
                    PlayerManager.AddRemoveGems(10);
                } else if (productID == "heart_25_prod") {
                    PlayerManager.AddRemoveGems(25);
                } else if (productID == "heart_60_prod") {
                    PlayerManager.AddRemoveGems(60);
                }
                CyneDorAnalyticsHandler.ReportIAP(iapMode,
                    CyneDorAnalyticsHandler.Labels_InApp.success);
                Debug.Log("purchase sucess! from callback");
            } else {
                CyneDorAnalyticsHandler.ReportIAP(iapMode,
                    CyneDorAnalyticsHandler.Labels_InApp.failure);
                Debug.Log("purchase failure!");
            }
        });
    }
}
