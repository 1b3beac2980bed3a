/*
 * Runs the purchase scripts end to end. It covers the gem shop in the default and BDT stores, the
 * GP, ROBI and bkash payment flows against the purchase server, pending transactions saved in
 * PlayerPrefs and the notices. It also checks the helpers that validate numbers and map server
 * answers. Launch gives each scenario a fresh start, then tests advance game time with Host.Run,
 * Host.Frame and Host.RunUntil. They read results from named objects, TestKit.Logs and the
 * requests the server recorded. Request counts are taken before and after a step, or filtered by a
 * transaction ID the test made, so requests from earlier steps never count.
 */
using System;
using System.Linq;
using System.Reflection;
using Fenrinex.IAP;
using Fenrinex.IAP.Bangladesh;
using Fenrinex.IAP.Bangladesh.GP;
using Fenrinex.IAP.Bangladesh.ServerConnection;
using Fenrinex.IAP.Bangladesh.TransactionManagement;
using Fenrinex.IAP.Notifications;
using StandIns;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class PurchaseTests
{
    /// <summary>
    /// Every read of Server calls Start again. The tests use its Requests log, Url, Approve and
    /// Register on whatever that returns.
    /// </summary>
    static PurchaseServerStandIn Server => PurchaseServerStandIn.Start();
    /// <summary>Game seconds to wait for an answer of the purchase server (each in-flight frame also waits in real time).</summary>
    const float ServerWaitSeconds = 30;

    /// <summary>A new start of the program with the store in that currency and the market screen open; the
    /// statics the purchase scripts keep are as a new process has them.</summary>
    static void Launch(string currency = null, bool keepSave = false, bool online = true)
    {
        // Set before the scene loads. Null gives the store with dollar prices, and "BDT" gives
        // taka prices and the Bangladesh payment views.
        Environment.SetEnvironmentVariable("STORE_CURRENCY", currency);
        // Both fields are private statics and reachable only by reflection here. If a name stops
        // matching, GetField returns null and SetValue throws.
        typeof(InAppPurchaseSystem).GetField("referenceExist", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        // With _transactions null, the pool reads itself again from PlayerPrefs on its next use,
        // as the transactions test shows. With keepSave, the previous start's transactions come
        // back this way.
        typeof(TransactionPoolManager).GetField("_transactions", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        Host.Reset();
        if (!keepSave) PlayerPrefs.DeleteAll();
        TestKit.Logs.Clear();
        // Reachability is set before the scene loads, so the start-up code already sees no
        // network.
        if (!online) Host.reachability = NetworkReachability.NotReachable;
        Scenes.Load("game");
        // One frame after the load lets the scene's objects start before the market button is
        // clicked.
        Host.Frame();
        Assert.True(Host.Click("OpenMarketButton"));
        Host.Frame();
        // Past the start's pending-purchase retry, which would also take up a purchase made in its first 2 s.
        if (!keepSave) Host.Run(2.1f);
    }

    /// <summary>
    /// activeInHierarchy also counts a view as hidden when any parent is inactive.
    /// </summary>
    static bool Shows(string name) => Host.Find(name).activeInHierarchy;
    static string TextOf(string name) => TestKit.Get<Text>(name).text;
    /// <summary>
    /// Null whenever the notification objects are hidden, so tests wait for Notice == null to know
    /// a notice has closed.
    /// </summary>
    static string Notice => Shows("Notification.notificationObjects") ? TextOf("Notification.messageText") : null;
    static int Gems => PlayerManager.GetGemBalance();
    /// <summary>
    /// Counts recorded requests containing the fragment. For example,
    /// "func=PendingPurchase&amp;transactionID=" + id matches only that transaction's pending call.
    /// </summary>
    static int Requests(string part) => Server.Requests.Count(r => r.Contains(part));

    static void Buy(int gems)
    {
        // The button name holds the gem count, so Buy(25) clicks "GemBuyControl.gem25Btn". The 0.2
        // s after it is the time the default-store test lets a declined purchase re-enable its
        // button.
        Assert.True(Host.Click("GemBuyControl.gem" + gems + "Btn"));
        Host.Run(0.2f);
    }

    /// <summary>The GP flow up to the OTP view; returns the PIN the server sent.</summary>
    static string GpToPin(string phone)
    {
        Assert.True(Host.Click("RootControl.GP_flowBtn"));
        Assert.True(Host.Type("GPSystemUILinker.phoneNumberField", phone));
        Assert.True(Host.Click("GPSystemUILinker.purchaseViewProceedBtn"));
        Assert.True(Shows("AllViewControl.OTP_viewObjects_GP"));
        Assert.True(Host.RunUntil(() => Notice == "Number successful! Wait for OTP.", ServerWaitSeconds));
        // Takes the last log line naming an SMS to this phone and returns its last space-separated
        // word as the PIN.
        return TestKit.Logs.Last(l => l.Contains("SMS to " + phone)).Split(' ').Last();
    }

    static void EnterPin(string pin)
    {
        Assert.True(Host.Type("OTP_ViewControl.OTP_Inputfield", pin));
        Assert.True(Host.Click("GPSystemUILinker.OtpViewProceedBtn"));
    }

    static void RobiToCheck(string phone)
    {
        Assert.True(Host.Click("RootControl.robiFlowBtn"));
        Assert.True(Host.Type("PhoneNumberView.phoneNumberField", phone));
        Assert.True(Host.Click("PhoneNumberView.purchaseViewProceedBtn"));
    }

    static string LeaveTransaction(TransactionState state, int reward)
    {
        // A "T" plus 32 hex digits makes an ID no other test uses, so request counts filtered by
        // it see only this transaction.
        string id = "T" + Guid.NewGuid().ToString("N");
        var t = new Transaction(id, reward + " gems.", reward, Products.Vangti, TransactionProcessor.GP);
        TransactionPoolManager.AddTransaction(t);
        // The state is set after the transaction joins the pool. The pending and pool tests read
        // such states back from PlayerPrefs after a restart.
        t.State = state;
        return id;
    }

    [Fact]
    public void Start_StoreInitialisesAndPendingPurchasesAreSentAgainAfterTwoSeconds()
    {
        Launch();
        Assert.Contains("OnInitialized: PASS", TestKit.Logs);
        Assert.True(InAppPurchaseSystem.IsPlayerLocalizationStable);
        string id = LeaveTransaction(TransactionState.SentToServer, 10);

        // keepSave keeps the saved transaction and skips Launch's 2.1 s wait, so the clock here
        // starts right after the market opens.
        Launch(keepSave: true);
        Host.Run(1.8f);
        // At 1.8 s the retry has not gone out yet. After the 2 s mark it must go out exactly once.
        Assert.Equal(0, Requests("func=PendingPurchase&transactionID=" + id));
        Assert.True(Host.RunUntil(() => Requests("func=PendingPurchase&transactionID=" + id) == 1, ServerWaitSeconds));
    }

    [Fact]
    public void GemShop_GlobalStoreShowsPricesDeclinesUnpaidAndPaysWhatTheStoreApproved()
    {
        Launch();
        // Prices in the default store for the 10, 25 and 60 gem packs, in that order.
        Assert.Equal(new[] { "$0.99", "$1.99", "$3.99" }, new[] { 10, 25, 60 }.Select(g => TextOf("GemBuyControl.gem" + g + "localCurrencyTxt")));
        int gems = Gems;
        Button button = TestKit.Get<Button>("GemBuyControl.gem10Btn");

        Assert.True(Host.Click("GemBuyControl.gem10Btn"));
        // The button is disabled as soon as it is clicked and enabled again once the store
        // declines, within 0.2 s.
        Assert.False(button.interactable);
        Host.Run(0.2f);
        Assert.True(button.interactable);
        Assert.Contains("purchase failure!", TestKit.Logs);
        Assert.Equal(gems, Gems);

        // Approves one purchase only. The 60 pack pays, and the 25 pack bought right after stays
        // unpaid, so the balance stays at gems + 60.
        StoreTestAccount.ApproveNextPurchase();
        Buy(60);
        Assert.Equal(gems + 60, Gems);
        Buy(25);
        Assert.Equal(gems + 60, Gems);
    }

    [Fact]
    public void GemShop_BangladeshOpensThePaymentViewsAndNoNetworkSaysSo()
    {
        Launch("BDT");
        Assert.Equal(new[] { "TK 9.99", "TK 19.99", "TK 39.99" }, new[] { 10, 25, 60 }.Select(g => TextOf("GemBuyControl.gem" + g + "localCurrencyTxt")));
        Buy(25);
        // In BDT a gem button opens the root payment view instead of the store. The button stays
        // disabled until crossBtn closes that view.
        Assert.True(Shows("AllViewControl.rootViewObjects"));
        Assert.False(TestKit.Get<Button>("GemBuyControl.gem25Btn").interactable);
        Assert.True(Host.Click("RootControl.crossBtn"));
        Assert.False(Shows("AllViewControl.rootViewObjects"));
        Assert.True(TestKit.Get<Button>("GemBuyControl.gem25Btn").interactable);

        // With no network, a Bangladesh purchase shows a notice. Its gem button is enabled again
        // only when the notice's backBtn closes it.
        Host.reachability = NetworkReachability.NotReachable;
        Buy(10);
        Assert.Equal("Check your internet connection!", Notice);
        Assert.False(TestKit.Get<Button>("GemBuyControl.gem10Btn").interactable);
        Assert.True(Host.Click("Notification.backBtn"));
        Assert.True(TestKit.Get<Button>("GemBuyControl.gem10Btn").interactable);
    }

    [Fact]
    public void GP_NumberCheckWrongPinRetryThenUnpaidEndsWithBalanceLow()
    {
        Launch("BDT");
        int gems = Gems;
        Buy(10);
        Assert.True(Host.Click("RootControl.GP_flowBtn"));
        // A number the GP check rejects (see NumberAndPinChecks) gets the instruction text, and
        // backBtn returns to the root view.
        Assert.True(Host.Type("GPSystemUILinker.phoneNumberField", "01812345678"));
        Assert.True(Host.Click("GPSystemUILinker.purchaseViewProceedBtn"));
        Assert.Equal("Enter a valid Number!", TextOf("PurchaseViewControl.instructionTxt"));
        Assert.True(Host.Click("GPSystemUILinker.purchaseViewBackBtn"));
        Assert.True(Shows("AllViewControl.rootViewObjects"));

        string pin = GpToPin("01712345678");
        // Adding 1 modulo 10000 always gives a different four-digit PIN: "0042" becomes "0043",
        // and "9999" wraps to "0000".
        EnterPin(((int.Parse(pin) + 1) % 10000).ToString("0000"));
        Assert.True(Host.RunUntil(() => Notice == "Wrong OTP!", ServerWaitSeconds));
        // 3.5 s after the wrong-PIN notice the OTP view is still open, so the right PIN can still
        // be tried.
        Host.Run(3.5f);
        Assert.True(Shows("AllViewControl.OTP_viewObjects_GP"));

        EnterPin(pin);
        // The PIN is right but the server has not approved this number, so the purchase ends
        // unpaid. After 3.5 s both GP views are closed, the gem button works again and the balance
        // is unchanged.
        Assert.True(Host.RunUntil(() => Notice == "Your balance apprears to be low!", ServerWaitSeconds));
        Host.Run(3.5f);
        Assert.False(Shows("AllViewControl.OTP_viewObjects_GP"));
        Assert.False(Shows("AllViewControl.purchaseViewObjects_GP"));
        Assert.True(TestKit.Get<Button>("GemBuyControl.gem10Btn").interactable);
        Assert.Equal(gems, Gems);
    }

    [Fact]
    public void GP_CountdownShowsMinutesAndSecondsBlinksUnderThirtyAndTimesUp()
    {
        Launch("BDT");
        Buy(25);
        // A number the server refuses: its reset notice must leave the countdown free to start again.
        Assert.True(Host.Click("RootControl.GP_flowBtn"));
        Assert.True(Host.Type("GPSystemUILinker.phoneNumberField", "017-1234567"));
        Assert.True(Host.Click("GPSystemUILinker.purchaseViewProceedBtn"));
        Assert.True(Host.RunUntil(() => Notice == "Invalid number", ServerWaitSeconds));
        Assert.True(Host.Click("Notification.backBtn"));
        Assert.True(Host.Click("GPSystemUILinker.purchaseViewBackBtn"));
        GpToPin("01787654321");
        Text timer = TestKit.Get<Text>("TimerControl.timerText");
        // "02:50" is 170 s left. After 65.5 s more the text must read "01:45", 105 s, so the
        // countdown shows whole minutes and seconds in game time.
        Assert.True(Host.RunUntil(() => timer.text == "02:50", 15));
        Host.Run(65.5f);
        Assert.Equal("01:45", timer.text);
        Assert.True(Host.RunUntil(() => timer.text == "00:25", 90));
        // Samples the colour over 30 frames. Both red and white must appear, which shows the text
        // blinks once under thirty seconds.
        var colours = Enumerable.Range(0, 30).Select(_ => { Host.Frame(); return timer.color; }).ToList();
        Assert.Contains(Color.red, colours);
        Assert.Contains(Color.white, colours);
        // The notice comes at "00:00". 4.5 s later the OTP view is closed and the failure is
        // logged.
        Assert.True(Host.RunUntil(() => Notice == "Times up! Try Again.", 25));
        Assert.Equal("00:00", timer.text);
        Host.Run(4.5f);
        Assert.False(Shows("AllViewControl.OTP_viewObjects_GP"));
        Assert.Contains(TestKit.Logs, l => l.Contains("Failure / OTP_Times_Up"));
    }

    [Fact]
    public void Robi_UnregisteredNumberGetsTheSmsInstructionAndPollsUntilRegistered()
    {
        Launch("BDT");
        int gems = Gems;
        Buy(25);
        // The ROBI check rejects this number (see NumberAndPinChecks), so only the instruction
        // text changes.
        RobiToCheck("01712345678");
        Assert.Equal("Enter a valid Number!", TextOf("PhoneNumberView.phoneNumInstructionText"));
        Assert.True(Host.Type("PhoneNumberView.phoneNumberField", "01612345678"));
        Assert.True(Host.Click("PhoneNumberView.purchaseViewProceedBtn"));
        Assert.True(Host.RunUntil(() => Shows("AllViewControl.smsInstructionView_Robi"), ServerWaitSeconds));
        // An unregistered number gets the SMS instruction view. Its text is "MAD" and the number,
        // and the button opens an sms: URL with the space encoded as %20.
        Assert.Equal("MAD 01612345678", TextOf("PhoneNumberView.instructionViewSMSText"));
        Assert.True(Host.Click("InstructionView.instructionViewSMS_Btn"));
        Assert.Contains("Application.OpenURL: sms:21213?body=MAD%2001612345678", TestKit.Logs);

        // The registration check repeats at an interval. None may come within 1.5 s of this count,
        // but another must come later.
        int checks = Requests("CheckRegistration&phoneNumber=01612345678");
        Host.Run(1.5f);
        Assert.Equal(checks, Requests("CheckRegistration&phoneNumber=01612345678"));
        Assert.True(Host.RunUntil(() => Requests("CheckRegistration&phoneNumber=01612345678") > checks, ServerWaitSeconds));
        // Once the number is registered, the next check opens the prompt for the 25 gem pack.
        Server.Register("01612345678");
        Assert.True(Host.RunUntil(() => Shows("AllViewControl.promptView_Robi"), ServerWaitSeconds));
        Assert.Equal("25", TextOf("AllViewControl.gemheartNumberTexts.Robi"));
        Assert.True(Host.Click("PromptView.promptViewNoBtn"));
        // Answering no returns to the phone number view. Proceeding again with the now registered
        // number goes straight to the prompt.
        Assert.True(Shows("AllViewControl.phoneNumInputView_Robi"));

        Assert.True(Host.Click("PhoneNumberView.purchaseViewProceedBtn"));
        Assert.True(Host.RunUntil(() => Shows("AllViewControl.promptView_Robi"), ServerWaitSeconds));
        Assert.True(Host.Click("PromptView.promptViewYesBtn"));
        // Yes with an unapproved number ends unpaid. After 3.5 s the prompt is closed and the
        // balance is unchanged.
        Assert.True(Host.RunUntil(() => Notice == "Your balance apprears to be low!", ServerWaitSeconds));
        Host.Run(3.5f);
        Assert.False(Shows("AllViewControl.promptView_Robi"));
        Assert.Equal(gems, Gems);

        // A new purchase with another, unregistered number is checked until it registers too.
        Buy(25);
        // The polling must start again for a new number after the earlier flow ended.
        RobiToCheck("01687654321");
        Assert.True(Host.RunUntil(() => Shows("AllViewControl.smsInstructionView_Robi"), ServerWaitSeconds));
        Server.Register("01687654321");
        Assert.True(Host.RunUntil(() => Shows("AllViewControl.promptView_Robi"), ServerWaitSeconds));
    }

    [Fact]
    public void Bkash_PayPageEndsTheSessionThenTenStatusChecksEndUnpaid()
    {
        Launch("BDT");
        int gems = Gems;
        Buy(60);
        Assert.True(Host.Click("RootControl.bkashFlowBtn"));
        Assert.True(Host.RunUntil(() => Shows("AllViewControl.bkashWebView"), ServerWaitSeconds));
        // The transaction ID is the text between "transactionID=" and the next '&' in the last
        // RequestPurchase request.
        string id = Server.Requests.Last(r => r.Contains("RequestPurchase")).Split("transactionID=")[1].Split('&')[0];
        Assert.True(Host.RunUntil(() => Notice == "Could not purchase through bkash", ServerWaitSeconds));
        // An unpaid bkash purchase is checked exactly ten times before the failure notice.
        Assert.Equal(10, Requests("func=PaymentStatus&transactionID=" + id));
        Host.Run(3.5f);
        Assert.False(Shows("AllViewControl.bkashWebView"));
        Assert.Equal(gems, Gems);

        Buy(60);
        Assert.True(Host.Click("RootControl.bkashFlowBtn"));
        Assert.True(Host.RunUntil(() => Shows("AllViewControl.bkashWebView"), ServerWaitSeconds));
        // Cancelling the web view reports the failure on the next frame. The purchase is still
        // unpaid.
        Assert.True(Host.Click("WebViewCore.cancelBtn"));
        Host.Frame();
        Assert.Equal("Could not purchase through bkash", Notice);
        // The cancel's failure can be reported twice, and the second notice starts its timer again.
        Assert.True(Host.RunUntil(() => Notice == null && !Shows("AllViewControl.bkashWebView"), ServerWaitSeconds));
        Assert.Equal(gems, Gems);

        // Pointing the server URL at a path that does not answer makes the pay-info request fail.
        // The loader must be hidden after that failure.
        GlobalSettings.PurchaseServerUrl = Server.Url + "/unreachable";
        Buy(60);
        Assert.True(Host.Click("RootControl.bkashFlowBtn"));
        Assert.True(Host.RunUntil(() => Notice == "Could not get pay info! Try again!!", ServerWaitSeconds));
        Assert.False(Shows("WebViewControl.loader"));
    }

    [Theory]
    [InlineData("GP", 10)]
    [InlineData("ROBI", 25)]
    [InlineData("BKASH", 60)]
    public void PaidFlows_ShowSuccessPayTheGemsAndConfirm(string flow, int pack)
    {
        Launch("BDT");
        // Both baselines are taken before buying, so only the new confirmation and this pack's
        // gems count.
        int gems = Gems, confirms = Requests("func=ConfirmPurchase");
        Buy(pack);
        if (flow == "GP")
        {
            // GP needs only the phone approved before the PIN is entered. ROBI needs the number
            // registered as well, so the prompt opens at once.
            Server.Approve("01398765432");
            EnterPin(GpToPin("01398765432"));
        }
        else if (flow == "ROBI")
        {
            Server.Register("01898765432");
            Server.Approve("01898765432");
            RobiToCheck("01898765432");
            Assert.True(Host.RunUntil(() => Shows("AllViewControl.promptView_Robi"), ServerWaitSeconds));
            Assert.True(Host.Click("PromptView.promptViewYesBtn"));
        }
        else
        {
            int asked = Requests("RequestPurchase");
            Assert.True(Host.Click("RootControl.bkashFlowBtn"));
            Assert.True(Host.RunUntil(() => Requests("RequestPurchase") > asked, ServerWaitSeconds));
            // bkash is approved by transaction ID, which exists only after the RequestPurchase
            // request, so the test waits for that request first.
            Server.Approve(Server.Requests.Last(r => r.Contains("RequestPurchase")).Split("transactionID=")[1].Split('&')[0]);
        }
        Assert.True(Host.RunUntil(() => Notice == "Congratulations! Purchase successful!", ServerWaitSeconds));
        Assert.True(Host.RunUntil(() => Requests("func=ConfirmPurchase") > confirms, ServerWaitSeconds));
        // 2.5 s after the confirmation, the gems must be in the balance, and the log names the
        // flow, e.g. "iap_GP / Success".
        Host.Run(2.5f);
        Assert.Equal(gems + pack, Gems);
        Assert.Contains(TestKit.Logs, l => l.Contains("iap_" + flow + " / Success"));
    }

    [Fact]
    public void Pending_PaidOnesPayAndConfirmUnsentConfirmationsGoAgainFinishedOnesAreDropped()
    {
        Launch();
        int gems = Gems;
        string paid = LeaveTransaction(TransactionState.SentToServer, 25);
        string unpaid = LeaveTransaction(TransactionState.SentToServer, 60);
        // A transaction whose confirmation was already sent. It is approved below but must not pay
        // its 10 gems again.
        string unconfirmed = LeaveTransaction(TransactionState.ConsumeAcknowledgementSentToServer, 10);
        Server.Approve(paid);
        Server.Approve(unconfirmed);

        Launch(keepSave: true);
        // After the restart, the paid transaction and the one awaiting confirmation each get
        // exactly one ConfirmPurchase.
        Assert.True(Host.RunUntil(() => Requests("ConfirmPurchase&transactionID=" + paid) == 1 && Requests("ConfirmPurchase&transactionID=" + unconfirmed) == 1, ServerWaitSeconds));
        Assert.True(Host.RunUntil(() => TestKit.Logs.Any(l => l.StartsWith("pending purchase server response") && l.Contains(unpaid)), ServerWaitSeconds));
        // The unapproved one keeps SentToServer in PlayerPrefs, gets no confirmation, and only the
        // 25 gems are paid.
        Assert.Equal(TransactionState.SentToServer, new Transaction(unpaid).State);
        Assert.Equal(gems + 25, Gems);
        Assert.Equal(0, Requests("ConfirmPurchase&transactionID=" + unpaid));

        // The one the server did not take stays pending: sent again at the next start, it pays once paid.
        Server.Approve(unpaid);
        Launch(keepSave: true);
        // The finished transactions' keys are gone after this restart. The one approved in between
        // is confirmed and pays its 60 gems.
        Assert.False(PlayerPrefs.HasKey(paid + TransactionUtility.GetIDKeySign()));
        Assert.False(PlayerPrefs.HasKey(unconfirmed + TransactionUtility.GetIDKeySign()));
        Assert.True(Host.RunUntil(() => Requests("ConfirmPurchase&transactionID=" + unpaid) == 1, ServerWaitSeconds));
        Assert.Equal(gems + 25 + 60, Gems);
    }

    [Fact]
    public void Notices_ShowAutoCloseCloseByBackCancelOrTapAndResetTheViews()
    {
        Launch();
        int closed = 0;
        // Auto-close after 2 s: the callback has not run at 1.8 s and has run once by 2.2 s.
        Notification.Show("Hello", false, () => closed++, true, 2f);
        Assert.Equal("Hello", Notice);
        Host.Run(1.8f);
        Assert.Equal(0, closed);
        Host.Run(0.4f);
        Assert.Equal(1, closed);
        Assert.Null(Notice);
        Notification.Show("First", false, null, true, 2f);
        Host.Run(1f);
        // "First" would auto-close 2 s after it opened. "Second" replaces it 1 s in and must still
        // show at 2.5 s, so the new notice drops the earlier timer.
        Notification.Show("Second", false);
        Host.Run(1.5f);
        Assert.Equal("Second", Notice);
        Assert.True(Host.Click("Notification.backBtn"));
        // Each closer runs the callback once, so the count goes from 1 to 4. The null callback of
        // "Second" adds nothing.
        foreach (string closer in new[] { "Notification.backBtn", "Notification.cancelBtn", "Notification.triggers" })
        {
            Notification.Show("Close me", false, () => closed++);
            Assert.True(Host.Click(closer));
            Assert.Null(Notice);
        }
        Assert.Equal(4, closed);

        BangladeshIAPSystem.SetSystem(IAPSystemType.GP);
        AllViewControl.OpenView(ViewType.OTPView_GP);
        // Shown with true, closing the notice resets the views. From the GP OTP view this returns
        // to the GP purchase view.
        Notification.Show("Reset", true);
        Assert.True(Host.Click("Notification.backBtn"));
        Assert.True(Shows("AllViewControl.purchaseViewObjects_GP"));
        Assert.False(Shows("AllViewControl.OTP_viewObjects_GP"));

        NotificationBangla.Show(false, () => closed++, true, 1f);
        Assert.True(Shows("NotificationBangla.notificationObjects"));
        Host.Run(1.2f);
        Assert.False(Shows("NotificationBangla.notificationObjects"));
        foreach (string closer in new[] { "NotificationBangla.backBtn", "NotificationBangla.cancelBtn", "NotificationBangla.triggers" })
        {
            NotificationBangla.Show(false, () => closed++);
            Assert.True(Host.Click(closer));
            Assert.False(Shows("NotificationBangla.notificationObjects"));
        }
        // The auto-close at 1 s and the three closers bring the count from 4 to 8.
        Assert.Equal(8, closed);
        NotificationBangla.Show(false, () => closed++, true, 1f);
        Assert.True(Host.Click("NotificationBangla.backBtn"));
        // The notice closed by back at 433 adds one, making 9. Its 1 s timer must not close this
        // new notice, which is still shown at 1.2 s and adds nothing.
        NotificationBangla.Show(false, () => closed++);
        Host.Run(1.2f);
        Assert.True(Shows("NotificationBangla.notificationObjects"));
        Assert.Equal(9, closed);
    }

    [Fact]
    public void IapCalls_RestoreOnAppleOnlyPendingOtpViewReopensDelayAndPlayerFromBangladesh()
    {
        Launch();
        Assert.False(InAppPurchaseSystem.IsPlayerFromBD);
        InAppPurchaseSystem.RestorePurchasesForIOS();
        // The default platform here is Android, where restoring only logs a failure. After
        // switching to IPhonePlayer it starts.
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", TestKit.Logs);
        Host.platform = RuntimePlatform.IPhonePlayer;
        InAppPurchaseSystem.RestorePurchasesForIOS();
        Assert.Contains("RestorePurchases started ...", TestKit.Logs);
        bool done = false;
        // The action runs once 1 s of game time has passed: not at 0.8 s, but by 1.2 s.
        InAppPurchaseSystem.Delay(1f, () => done = true);
        Host.Run(0.8f);
        Assert.False(done);
        Host.Run(0.4f);
        Assert.True(done);

        Launch("BDT");
        Assert.True(InAppPurchaseSystem.IsPlayerFromBD);
        Buy(10);
        GpToPin("01711112222");
        Assert.True(Host.Click("GPSystemUILinker.otpViewCrossBtn"));
        Assert.False(Shows("AllViewControl.OTP_viewObjects_GP"));
        // Closing the OTP view with its cross leaves the purchase pending, and this call opens the
        // OTP view again.
        InAppPurchaseSystem.TryOpenPendingViewIfApplicable();
        Assert.True(Shows("AllViewControl.OTP_viewObjects_GP"));

        // Without a currency but offline, the player still counts as from Bangladesh.
        Launch(online: false);
        Assert.True(InAppPurchaseSystem.IsPlayerFromBD);
    }

    [Theory]
    [InlineData("GP", "01712345678", true)]
    [InlineData("GP", "01312345678", true)]
    [InlineData("GP", "01812345678", false)]
    [InlineData("GP", "0171234567", false)]
    [InlineData("ROBI", "01812345678", true)]
    [InlineData("ROBI", "01612345678", true)]
    [InlineData("ROBI", "01712345678", false)]
    [InlineData("ROBI", "018123456789", false)]
    [InlineData("PIN", "1234", true)]
    [InlineData("PIN", "0042", true)]
    [InlineData("PIN", "123", false)]
    [InlineData("PIN", "12345", false)]
    [InlineData("PIN", "12.3", false)]
    [InlineData("PIN", "-123", false)]
    [InlineData("PIN", "abcd", false)]
    public void NumberAndPinChecks(string check, string input, bool valid)
    {
        // From the cases: GP takes the 11-digit 017 and 013 numbers. ROBI takes 018 and 016. A PIN
        // must be exactly four digits, and leading zeros are allowed.
        bool result = check == "GP" ? BangladeshIAPSystemUtil.IsTheGPPhoneNumberRight(input)
                    : check == "ROBI" ? BangladeshIAPSystemUtil.IsTheROBIPhoneNumberRight(input)
                    : BangladeshIAPSystemUtil.IsTheGPOTP_PIN_Right(input);
        Assert.Equal(valid, result);
    }

    [Theory]
    [InlineData(true, "{\"statusCode\":200}", "GP_Success", "ROBI_Success")]
    [InlineData(true, "{\"statusCode\":52038}", "GP_Wrong_OTP", "ROBI_Unknown_Error")]
    [InlineData(true, "{\"statusCode\":52037}", "GP_Invalid_OTP", "ROBI_Unknown_Error")]
    [InlineData(true, "{\"statusCode\":52005}", "GP_Multiple_Wrong_OTP", "ROBI_Unknown_Error")]
    [InlineData(true, "{\"statusCode\":51029}", "GP_Time_Out", "ROBI_Unknown_Error")]
    [InlineData(true, "{\"statusCode\":52035}", "GP_Balance_Low", "ROBI_Unknown_Error")]
    [InlineData(true, "{\"statusCode\":52036}", "GP_SIM_Inactive", "ROBI_Unknown_Error")]
    [InlineData(true, "{\"statusCode\":1602}", "GP_Unknown_Error", "ROBI_Message_Delivery_Failed")]
    [InlineData(true, "{\"statusCode\":1603}", "GP_Unknown_Error", "ROBI_Temp_Sys_Error")]
    [InlineData(true, "{\"statusCode\":1308}", "GP_Unknown_Error", "ROBI_Permanent_Charge_Error")]
    [InlineData(true, "{\"statusCode\":1326}", "GP_Unknown_Error", "ROBI_Balance_Low")]
    [InlineData(true, "{\"statusCode\":1319}", "GP_Unknown_Error", "ROBI_TransactionLimPerDay")]
    [InlineData(true, "{\"statusCode\":1318}", "GP_Unknown_Error", "ROBI_TransactionLimPerSec")]
    [InlineData(true, "not json", "GP_WWW_Server_Response_Error", "ROBI_WWW_Server_Response_Error")]
    [InlineData(false, "{\"statusCode\":200}", "GP_WWW_Server_Response_Error", "ROBI_WWW_Server_Response_Error")]
    public void ServerAnswers_MapToPurchaseCodes(bool reached, string response, string gp, string robi)
    {
        // Both mappings read the same answer. An unreached server or a body that is not JSON gives
        // each one's WWW_Server_Response_Error, whatever the body holds.
        Assert.Equal(gp, PurchaseServerUtility.GetOTPResult(reached, response).ToString());
        Assert.Equal(robi, PurchaseServerUtility.GetRobiResult(reached, response).ToString());
    }

    [Theory]
    [InlineData(true, "{\"statusCode\":200}", true, false)]
    [InlineData(true, " {\"statusCode\":200,\"message\":\"ok\"} ", true, false)]
    [InlineData(true, "{\"statusCode\":404}", false, false)]
    [InlineData(true, "{\"status\":200}", false, true)]
    [InlineData(true, "<html></html>", false, false)]
    [InlineData(false, "{\"statusCode\":200,\"status\":200}", false, false)]
    public void ProcessSrvResult_IsTrueOnlyForStatus200(bool reached, string response, bool generic, bool bkash)
    {
        // Nullable results make the asserts also prove each callback ran, since a callback that
        // never runs leaves null, which differs from false.
        bool? genericOk = null, bkashOk = null;
        // The generic result reads statusCode and the bkash result reads status. Each is true only
        // for 200, spaces around the JSON are accepted, and an unreached server gives false.
        PurchaseServerUtility.ProcessSrvResult<ServerGenericResult>(reached, response, ok => genericOk = ok);
        PurchaseServerUtility.ProcessSrvResult<BkashPurchaseCheckResult>(reached, response, ok => bkashOk = ok);
        Assert.Equal(generic, genericOk);
        Assert.Equal(bkash, bkashOk);
    }

    [Theory]
    [InlineData("GP_Success", "Success!")]
    [InlineData("GP_Wrong_OTP", "Wrong OTP!")]
    [InlineData("GP_Balance_Low", "Your balance apprears to be low!")]
    [InlineData("GP_Json_Perse_Error", "Could not process server information!")]
    [InlineData("GP_Multiple_Wrong_OTP", "Multiple wrong OTP failure!")]
    [InlineData("GP_SIM_Inactive", "Your SIM is inactive!")]
    [InlineData("GP_Time_Out", "Time out!")]
    [InlineData("GP_Invalid_OTP", "Unknown error!")]
    [InlineData("ROBI_Success", "Success!")]
    [InlineData("ROBI_Message_Delivery_Failed", "Message delivery failed")]
    [InlineData("ROBI_Permanent_Charge_Error", "Permanent charge error!")]
    [InlineData("ROBI_Temp_Sys_Error", "Temporary system error!")]
    [InlineData("ROBI_TransactionLimPerDay", "Transaction limit per day is over!")]
    [InlineData("ROBI_TransactionLimPerSec", "Transaction limit per second is over!")]
    [InlineData("ROBI_Balance_Low", "Your balance apprears to be low!")]
    [InlineData("ROBI_Json_Perse_Error", "Unknown error!")]
    public void ServerResults_ShowTheirUIString(string code, string text)
    {
        // The prefix picks the enum type, and with it the GetUIStringForServerResult overload that
        // maps that code.
        string shown = code.StartsWith("GP_")
            ? PurchaseServerUtility.GetUIStringForServerResult(Enum.Parse<GPPurchaseCode>(code))
            : PurchaseServerUtility.GetUIStringForServerResult(Enum.Parse<RobiPurchaseCode>(code));
        Assert.Equal(text, shown);
    }

    [Fact]
    public void Transactions_AreSavedInPlayerPrefsReadBackAndThePoolDropsFinishedOnes()
    {
        PlayerPrefs.DeleteAll();
        typeof(TransactionPoolManager).GetField("_transactions", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        // A transaction that stays open. The loop adds one for each other state so the pool can be
        // filtered.
        var open = new Transaction("T1", "25 gems.", 25, Products.Shompod, TransactionProcessor.ROBI);
        TransactionPoolManager.AddTransaction(open);
        open.State = TransactionState.SentToServer;
        foreach (var (id, state) in new[] { ("T2", TransactionState.ProcessCompleted), ("T3", TransactionState.YetToBeProcessed), ("T4", TransactionState.Invalid), ("T5", TransactionState.Consumed) })
        {
            var t = new Transaction(id, "10 gems.", 10, Products.Vangti, TransactionProcessor.BKASH);
            TransactionPoolManager.AddTransaction(t);
            t.State = state;
        }
        PlayerPrefs.SetString("T6" + TransactionUtility.GetIDKeySign(), "unreadable");
        // A saved value that cannot be read loads as Invalid.
        Assert.Equal(TransactionState.Invalid, new Transaction("T6").State);

        typeof(TransactionPoolManager).GetField("_transactions", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        // After the pool is dropped, the transaction read back from PlayerPrefs must keep every
        // field and its state.
        Transaction loaded = TransactionPoolManager.AllTransactions.Find(t => t.TransactionID == "T1");
        Assert.Equal(("T1", "25 gems.", 25, Products.Shompod, TransactionProcessor.ROBI, TransactionState.SentToServer),
            (loaded.TransactionID, loaded.TransactionDetails, loaded.Reward, loaded.TiedProduct, loaded.transactionMethod, loaded.State));
        TransactionPoolManager.RemoveCompletedTransactions();
        // Only the SentToServer and Consumed transactions stay, in their order. The dropped ones
        // lose their own key and leave the pool's saved list.
        Assert.Equal(new[] { "T1", "T5" }, TransactionPoolManager.AllTransactions.Select(t => t.TransactionID));
        Assert.False(PlayerPrefs.HasKey("T2" + TransactionUtility.GetIDKeySign()));
        Assert.DoesNotContain("T3", PlayerPrefs.GetString(TransactionUtility.GetPoolDataKey()));
    }

    [Theory]
    [InlineData("heart_10_prod", "10", "9.99")]
    [InlineData("heart_25_prod", "25", "19.99")]
    [InlineData("heart_60_prod", "60", "39.99")]
    [InlineData("anything_else", "60", "39.99")]
    public void ProductTiers_BangladeshTextsAndPrices(string id, string gems, string taka)
    {
        Launch("BDT");
        // The id picks the tier, and any id that is not one of the three gets the 60 gem texts and
        // price. The local price is "TK " plus the taka amount.
        AllViewControl.UpdateProductSpecificUI(id);
        Assert.Equal(gems, TextOf("AllViewControl.gemheartNumberTexts"));
        Assert.Equal("gems for", TextOf("AllViewControl.gemsOrHearsTexts.Robi"));
        Assert.Equal(taka, TextOf("AllViewControl.takaAmountTexts"));
        Assert.Equal("TK " + taka, InAppPurchaseSystem.GetLocalCurrencyForProductID(id));
    }
}
