namespace Fenrinex.IAP.Bangladesh
{
    /// <summary>Product tiers; the int value is the product id the purchase server knows. Adhuli is none.</summary>
    public enum Products { Adhuli, Vangti, Shompod, Prachurjo }

    /// <summary>The views AllViewControl opens.</summary>
    public enum ViewType
    {
        RootView,
        PurchaseView_GP,
        OTPView_GP,
        PhoneNumInputView_Robi,
        PurchasePromptView_Robi,
        SMSinstructionView_Robi,
        BkashWebView
    }

    /// <summary>Failure reasons sent to analytics.</summary>
    public enum Reason { Root_View_Closed, Purchase_View_Closed_ROBI, Instruction_View_Closed_ROBI, No_Internet }

    /// <summary>
    /// Settings of the Bangladeshi purchase system. The Emulate switches would answer purchases without the
    /// server; they stay off so every purchase is checked by the server.
    /// </summary>
    public static class GlobalSettings
    {
        public const bool EmulateGPSystem = false;
        public const bool EmulateGPPurchase = false;
        public const bool EmulateGPMultipleWrongOTP = false;
        public const bool EmulateGPTimeout = false;
        public const bool EmulateGPBalanceLow = false;
        public const bool EmulateGPSIMInactive = false;
        public const bool EmulateGPInvalidOTP = false;
        public const bool EmulateGPWrongOTP = false;
        public const bool EmulateGPUnknownError = false;
        public const bool EmulateGPServerResponseError = false;

        public const bool EmulateRobiSystem = false;
        public const bool EmulateRobiRegistration = false;
        public const bool EmulateRobiRegistrationFail = false;
        public const bool EmulateRobiPurchase = false;
        public const bool EmulateRobiInsufficientBalance = false;
        public const bool EmulateRobiPermanentChargeError = false;
        public const bool EmulateRobiTemporarySystemError = false;
        public const bool EmulateRobiMessageDeliveryFailed = false;
        public const bool EmulateRobiTransactionLimitPerDay = false;
        public const bool EmulateRobiTransactionLimitPerSecond = false;

        /// <summary>Scheme and host of the purchase server, without a trailing slash.</summary>
        public static string PurchaseServerUrl { get; set; } = "http://203.0.113.10";
    }
}
