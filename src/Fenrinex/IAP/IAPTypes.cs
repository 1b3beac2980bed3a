namespace Fenrinex.IAP
{
    /// <summary>Result of a purchase request: whether it was paid, and the product it was for.</summary>
    public delegate void OnPurchase(bool success, string productID);

    /// <summary>Where a purchase was started from.</summary>
    public enum IAPOrigin { FromShop, FromSaveMeUI }

    /// <summary>How the store reported a purchase.</summary>
    public enum IAPresult { fail, consumable, nonConsumable, subscription }

    /// <summary>The Bangladeshi payment systems.</summary>
    public enum IAPSystemType { GP, ROBI, BKASH }

    public enum IAP_Deshi_Category { GP, ROBI, BKASH }

    public enum IAP_Deshi_Action { Click, Success, Failure }

    public enum IAP_Deshi_SuccessOrClick_Label { heart10, heart25, heart60, gembox10, gembox25, gembox60 }
}
