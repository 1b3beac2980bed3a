namespace Fenrinex.IAP.Bangladesh.ServerConnection
{
    /// <summary>Results of a GP purchase, from the server's status code.</summary>
    public enum GPPurchaseCode
    {
        GP_Success,
        GP_Wrong_OTP,
        GP_Invalid_OTP,
        GP_Multiple_Wrong_OTP,
        GP_Time_Out,
        GP_Balance_Low,
        GP_SIM_Inactive,
        GP_Unknown_Error,
        GP_Json_Perse_Error,
        GP_WWW_Server_Response_Error
    }

    /// <summary>Results of a Robi purchase, from the server's status code.</summary>
    public enum RobiPurchaseCode
    {
        ROBI_Success,
        ROBI_Message_Delivery_Failed,
        ROBI_Temp_Sys_Error,
        ROBI_Permanent_Charge_Error,
        ROBI_Balance_Low,
        ROBI_TransactionLimPerDay,
        ROBI_TransactionLimPerSec,
        ROBI_Unknown_Error,
        ROBI_Json_Perse_Error,
        ROBI_WWW_Server_Response_Error
    }
}
