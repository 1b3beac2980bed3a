/*
 * Connects the game to a purchase server started here, then builds the purchase UI inside the
 * scene made by BuildCore. It places the gem shop in the market view, adds the store with its IAP
 * listener and a loading overlay, and builds three payment flows that share one root view, plus
 * the purchase server and pending-task components and two notice panels. Each flow's views are
 * made inactive and handed as one-element arrays to the controllers that switch them. It needs
 * marketView and the canvas to be set already.
 */
using Fenrinex.IAP;
using Fenrinex.IAP.Bangladesh;
using Fenrinex.IAP.Bangladesh.Bkash;
using Fenrinex.IAP.Bangladesh.GP;
using Fenrinex.IAP.Bangladesh.Robi;
using Fenrinex.IAP.Bangladesh.ServerConnection;
using Fenrinex.IAP.Bangladesh.TransactionManagement;
using Fenrinex.IAP.Notifications;
using StandIns;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The purchases' part of the game scene: the gem shop in the market screen, the store, the loading
/// overlay, the Bangladeshi payment views and the notices; the purchase server stand-in started here.
/// </summary>
internal static partial class GameScene
{
    static partial void BuildPurchases()
    {
        // The purchase server URL is assigned before any purchase component below is created.
        GlobalSettings.PurchaseServerUrl = PurchaseServerStandIn.Start().Url;

        // The gem shop, in the market screen's view.
        var shop = SceneKit.Add<GemBuyControl>("GemBuyControl", marketView);
        // Each amount fills three fields whose names include it. For 25, these are gem25Btn,
        // gem25ID set to heart_25_prod, and gem25localCurrencyTxt, which shows "-" and is a child
        // of its button.
        foreach (int gems in new[] { 10, 25, 60 })
        {
            Button buy = SceneKit.Button("GemBuyControl.gem" + gems + "Btn", shop.gameObject);
            SceneKit.Text("GemBuyControl.gem" + gems + "Btn.Text", buy.gameObject, gems + " gems");
            SceneKit.Set(shop, "gem" + gems + "Btn", buy);
            SceneKit.Set(shop, "gem" + gems + "ID", "heart_" + gems + "_prod");
            SceneKit.Set(shop, "gem" + gems + "localCurrencyTxt", SceneKit.Text("GemBuyControl.gem" + gems + "localCurrencyTxt", buy.gameObject, "-"));
        }
        // The shop's loader starts inactive.
        SceneKit.Set(shop, "loader", SceneKit.Make("GemBuyControl.loader", shop.gameObject, false));

        // The store: the listener reads the IAP descriptor asset.
        var store = SceneKit.Add<InAppPurchaseSystem>("InAppPurchaseSystem");
        // The IAP listener shares the store's object and reads the IAPDescriptor asset through its
        // description field.
        SceneKit.Set(store.gameObject.AddComponent<UnityIAPListener>(), "description", SceneKit.Asset<IAPDescriptor>("IAPDescriptor"));

        var loading = SceneKit.Add<LoadIndicator>("LoadIndicator", canvas);
        // The loading overlay is created active under LoadIndicator.
        SceneKit.Set(loading, "overlay", SceneKit.Make("LoadIndicator.overlay", loading.gameObject));

        // The Bangladeshi payment views; each script sits on an object that stays active.
        GameObject bd = SceneKit.Make("BangladeshIAP", canvas);
        GameObject rootView = SceneKit.Make("AllViewControl.rootViewObjects", bd, false);
        GameObject gpPhoneView = SceneKit.Make("AllViewControl.purchaseViewObjects_GP", bd, false);
        GameObject gpOtpView = SceneKit.Make("AllViewControl.OTP_viewObjects_GP", bd, false);
        GameObject robiPhoneView = SceneKit.Make("AllViewControl.phoneNumInputView_Robi", bd, false);
        GameObject robiPromptView = SceneKit.Make("AllViewControl.promptView_Robi", bd, false);
        GameObject robiSmsView = SceneKit.Make("AllViewControl.smsInstructionView_Robi", bd, false);
        GameObject bkashView = SceneKit.Make("AllViewControl.bkashWebView", bd, false);

        // rootView is passed to AllViewControl, RootControl and InstructionView, so all three
        // refer to the same root object.
        var views = SceneKit.Add<AllViewControl>("AllViewControl", bd);
        SceneKit.Set(views, "rootViewObjects", new[] { rootView });
        SceneKit.Set(views, "purchaseViewObjects_GP", new[] { gpPhoneView });
        SceneKit.Set(views, "OTP_viewObjects_GP", new[] { gpOtpView });
        SceneKit.Set(views, "phoneNumInputView_Robi", new[] { robiPhoneView });
        SceneKit.Set(views, "promptView_Robi", new[] { robiPromptView });
        SceneKit.Set(views, "smsInstructionView_Robi", new[] { robiSmsView });
        SceneKit.Set(views, "bkashWebView", new[] { bkashView });
        // "10 gems for 9.99" on the root view and on the Robi prompt.
        SceneKit.Set(views, "gemheartNumberTexts", new[] { SceneKit.Text("AllViewControl.gemheartNumberTexts", rootView), SceneKit.Text("AllViewControl.gemheartNumberTexts.Robi", robiPromptView) });
        // In each text array, index 0 is the root view's copy and index 1 is the prompt view's
        // copy.
        SceneKit.Set(views, "gemsOrHearsTexts", new[] { SceneKit.Text("AllViewControl.gemsOrHearsTexts", rootView), SceneKit.Text("AllViewControl.gemsOrHearsTexts.Robi", robiPromptView) });
        SceneKit.Set(views, "takaAmountTexts", new[] { SceneKit.Text("AllViewControl.takaAmountTexts", rootView), SceneKit.Text("AllViewControl.takaAmountTexts.Robi", robiPromptView) });

        var root = SceneKit.Add<RootControl>("RootControl", bd);
        SceneKit.Set(root, "rootViewObjects", new[] { rootView });
        // The four flow buttons are on the root view. Each field name is also the suffix of its
        // object's name.
        foreach (string b in new[] { "GP_flowBtn", "robiFlowBtn", "bkashFlowBtn", "crossBtn" })
            SceneKit.Set(root, b, SceneKit.Button("RootControl." + b, rootView));

        // GP: phone number view, then the OTP view with its countdown.
        var gpPhone = SceneKit.Add<PurchaseViewControl>("PurchaseViewControl", bd);
        SceneKit.Set(gpPhone, "instructionTxt", SceneKit.Text("PurchaseViewControl.instructionTxt", gpPhoneView, "Enter a Number."));
        var otp = SceneKit.Add<OTP_ViewControl>("OTP_ViewControl", bd);
        // One OTP input field serves both OTP_ViewControl and the GPSystemUILinker. The linker
        // receives only its textComponent, as OTP_PIN_Text.
        InputField pinField = SceneKit.Input("OTP_ViewControl.OTP_Inputfield", gpOtpView);
        SceneKit.Set(otp, "OTP_Inputfield", pinField);
        SceneKit.Set(otp, "loader", SceneKit.Make("OTP_ViewControl.loader", gpOtpView, false));
        // The timer gets the OTP view itself, and its text is a child of that view.
        var timer = SceneKit.Add<TimerControl>("TimerControl", bd);
        SceneKit.Set(timer, "OTP_View", gpOtpView);
        SceneKit.Set(timer, "timerText", SceneKit.Text("TimerControl.timerText", gpOtpView, "03:00"));
        var gpLinker = SceneKit.Add<GPSystemUILinker>("GPSystemUILinker", bd);
        // The linker's buttons are split between the two views. The purchase-view buttons go on
        // the phone view and the OTP-view buttons on the OTP view.
        foreach (string b in new[] { "purchaseViewBackBtn", "purchaseViewCrossBtn", "purchaseViewProceedBtn" })
            SceneKit.Set(gpLinker, b, SceneKit.Button("GPSystemUILinker." + b, gpPhoneView));
        foreach (string b in new[] { "OtpViewbackBtn", "otpViewCrossBtn", "OtpViewProceedBtn" })
            SceneKit.Set(gpLinker, b, SceneKit.Button("GPSystemUILinker." + b, gpOtpView));
        InputField gpPhoneField = SceneKit.Input("GPSystemUILinker.phoneNumberField", gpPhoneView);
        SceneKit.Set(gpLinker, "phoneNumberField", gpPhoneField);
        // phoneNumberText is the phone field's own text component, not a separate label.
        SceneKit.Set(gpLinker, "phoneNumberText", gpPhoneField.textComponent);
        SceneKit.Set(gpLinker, "OTP_PIN_Text", pinField.textComponent);

        // Robi: phone number view, SMS instruction view, purchase prompt.
        var robiPhone = SceneKit.Add<PhoneNumberView>("PhoneNumberView", bd);
        // These buttons use the same field names as the linker above, but they are separate
        // objects on the other flow's phone view.
        foreach (string b in new[] { "purchaseViewBackBtn", "purchaseViewCrossBtn", "purchaseViewProceedBtn" })
            SceneKit.Set(robiPhone, b, SceneKit.Button("PhoneNumberView." + b, robiPhoneView));
        InputField robiPhoneField = SceneKit.Input("PhoneNumberView.phoneNumberField", robiPhoneView);
        SceneKit.Set(robiPhone, "phoneNumberField", robiPhoneField);
        SceneKit.Set(robiPhone, "phoneNumberText", robiPhoneField.textComponent);
        SceneKit.Set(robiPhone, "phoneNumInstructionText", SceneKit.Text("PhoneNumberView.phoneNumInstructionText", robiPhoneView, "Enter a Number."));
        SceneKit.Set(robiPhone, "instructionViewSMSText", SceneKit.Text("PhoneNumberView.instructionViewSMSText", robiSmsView));
        SceneKit.Set(robiPhone, "loader", SceneKit.Make("PhoneNumberView.loader", robiPhoneView, false));
        // The instruction view's buttons are on the SMS view. It also gets the SMS, root and
        // phone-number views, so it can refer to all three screens of its flow.
        var instruction = SceneKit.Add<InstructionView>("InstructionView", bd);
        foreach (string b in new[] { "instructionViewBackBtn", "instructionViewCrossBtn", "instructionViewSMS_Btn" })
            SceneKit.Set(instruction, b, SceneKit.Button("InstructionView." + b, robiSmsView));
        SceneKit.Set(instruction, "anyInstructionObject", robiSmsView);
        SceneKit.Set(instruction, "anyRootViewObject", rootView);
        SceneKit.Set(instruction, "anyPurchaseViewObject", robiPhoneView);
        var prompt = SceneKit.Add<PromptView>("PromptView", bd);
        SceneKit.Set(prompt, "promptViewYesBtn", SceneKit.Button("PromptView.promptViewYesBtn", robiPromptView));
        SceneKit.Set(prompt, "promptViewNoBtn", SceneKit.Button("PromptView.promptViewNoBtn", robiPromptView));
        SceneKit.Set(prompt, "loader", SceneKit.Make("PromptView.loader", robiPromptView, false));

        // bKash: the pay URL loader shows over the root view; the web view fills its view's area.
        var bkash = SceneKit.Add<WebViewControl>("WebViewControl", bd);
        // The loader is placed under the always-active container, not inside a view, so hiding a
        // view does not hide it.
        SceneKit.Set(bkash, "loader", SceneKit.Make("WebViewControl.loader", bd, false));
        var web = SceneKit.Add<WebViewCore>("WebViewCore", bd);
        // The cast throws if the made object's transform is not a RectTransform.
        SceneKit.Set(web, "viewArea", (RectTransform)SceneKit.Make("WebViewCore.viewArea", bkashView).transform);
        SceneKit.Set(web, "canvas", canvas.GetComponent<Canvas>());
        SceneKit.Set(web, "pageLoader", SceneKit.Make("WebViewCore.pageLoader", bkashView, false));
        SceneKit.Set(web, "cancelBtn", SceneKit.Button("WebViewCore.cancelBtn", bkashView));

        SceneKit.Add<PurchaseServer>("PurchaseServer", bd);
        SceneKit.Add<PendingTaskControl>("PendingTaskControl", bd);

        // The notices: a panel with its message, back and cancel buttons and a tap area.
        var notice = SceneKit.Add<Notification>("Notification", canvas);
        // The panel is active, and the controller gets it as a one-element array. The tap area is
        // an EventTrigger on the panel.
        GameObject panel = SceneKit.Make("Notification.notificationObjects", notice.gameObject);
        SceneKit.Set(notice, "notificationObjects", new[] { panel });
        SceneKit.Set(notice, "messageText", SceneKit.Text("Notification.messageText", panel));
        SceneKit.Set(notice, "backBtn", SceneKit.Button("Notification.backBtn", panel));
        SceneKit.Set(notice, "cancelBtn", SceneKit.Button("Notification.cancelBtn", panel));
        SceneKit.Set(notice, "triggers", new[] { SceneKit.Add<EventTrigger>("Notification.triggers", panel) });

        var bangla = SceneKit.Add<NotificationBangla>("NotificationBangla", canvas);
        GameObject banglaPanel = SceneKit.Make("NotificationBangla.notificationObjects", bangla.gameObject);
        // The same text is both the panel's starting message and firstTimeInShopMsg.
        const string shopMsg = "Buy gems with GP, Robi or bKash: pick one and follow the steps.";
        SceneKit.Set(bangla, "notificationObjects", new[] { banglaPanel });
        SceneKit.Set(bangla, "messageText", SceneKit.Text("NotificationBangla.messageText", banglaPanel, shopMsg));
        SceneKit.Set(bangla, "backBtn", SceneKit.Button("NotificationBangla.backBtn", banglaPanel));
        SceneKit.Set(bangla, "cancelBtn", SceneKit.Button("NotificationBangla.cancelBtn", banglaPanel));
        SceneKit.Set(bangla, "triggers", new[] { SceneKit.Add<EventTrigger>("NotificationBangla.triggers", banglaPanel) });
        SceneKit.Set(bangla, "firstTimeInShopMsg", shopMsg);
        SceneKit.Set(bangla, "firstTimeInSaveMeUI", "Buy hearts with GP, Robi or bKash to keep playing.");
    }
}
