/*
 * Turns purchase-server replies into results. The Serializable classes are JsonUtility targets, so
 * their public field names must match the JSON keys, and a key missing from a reply leaves the
 * matching int field at 0. PurchaseServerUtility first checks that a reply looks like JSON, then
 * parses it. Boolean outcomes go through ProcessSrvResult and GetStatus, while carrier result
 * codes go through GetOTPResult and GetRobiResult, which compare the status against known values.
 * The class also picks emulated codes from GlobalSettings flags in a fixed priority order and maps
 * each code to a message for the UI.
 */
using UnityEngine;
using System;

namespace Fenrinex.IAP.Bangladesh.ServerConnection
{
    #region JSON_DESERIALIZATION_CLASSES
    /// <summary>
    /// TryBkashData copies paymentUrl, paymentId and transactionID out of this class, and
    /// ProcessSrvResultBkash reads statusCode and paymentUrl.
    /// </summary>
    [Serializable]
    public class BkashPayUrlFetchResult
    {
        public int statusCode;
        public string paymentUrl;
        public string paymentId;
        public string transactionID;
        public string phone;
    }

    [Serializable]
    public class BkashPurchaseCheckResult
    {
        /// <summary>
        /// This reply carries its code in status, not statusCode, which is why GetStatus has a
        /// separate branch for this type.
        /// </summary>
        public int status;
        public string message;
    }

    /// <summary>
    /// TryGetTokenAndTransactionID copies token and otpTransactionID into PurchaseServer, and
    /// GetStatus reads statusCode for the success check.
    /// </summary>
    [Serializable]
    class GPPhoneNumberResult
    {
        public int statusCode;
        public string message;
        public string token;
        public string otpTransactionID;
    }
    [Serializable]
    class RobiPurchaseResult
    {
        public int statusCode;
        public bool dbInsertion;
        public string message;
    }
    [Serializable]
    class RobiRegistrationCheckResult
    {
        public int statusCode;
    }
    /// <summary>
    /// Both GetOTPResult and GetRobiResult parse into this class, so it serves both the GP and the
    /// Robi purchase replies. Only statusCode is read.
    /// </summary>
    [Serializable]
    class GPOTPResult
    {
        public int statusCode;
        public string message;
        public string transactionID;
        public bool dbInsertion;
    }

    /// <summary>
    /// This is the parse target for the pending-purchase and confirmation calls, and GetStatus
    /// falls back to it for any other type argument.
    /// </summary>
    [Serializable]
    class ServerGenericResult
    {
        public int statusCode;
        public string message;
    }
    #endregion

    class PurchaseServerUtility
    {
        internal static GPPurchaseCode GetOTPResult(bool hasSucceed, string srvResponse)
        {
            // The default is the server-response error, and it is what a failed request returns,
            // since the outer if is then skipped.
            GPPurchaseCode result = GPPurchaseCode.GP_WWW_Server_Response_Error;
            if (hasSucceed)
            {
                if (IsValidJson(srvResponse))
                {
                    GPOTPResult t = JsonUtility.FromJson<GPOTPResult>(srvResponse);
                    // A null parse result is reported as a parse error, separate from a response
                    // that is not JSON-shaped.
                    if (t == null) result = GPPurchaseCode.GP_Json_Perse_Error;
                    else
                    {
                        // The status is compared as a string with each known code, and the first
                        // match wins. For example, 200 gives GP_Success and 52038 gives
                        // GP_Wrong_OTP. A JSON object with no statusCode leaves it at 0 and gives
                        // GP_Unknown_Error.
                        string content = t.statusCode + string.Empty;
                        string w_otp = (52038).ToString();
                        string i_otp = (52037).ToString();
                        string t_out = (51029).ToString();
                        string b_low = (52035).ToString();
                        string sim_inac = (52036).ToString();
                        string muli_w_otp = (52005).ToString();
                        if (content == 200.ToString()) result = GPPurchaseCode.GP_Success;
                        else if (content == w_otp) result = GPPurchaseCode.GP_Wrong_OTP;
                        else if (content == i_otp) result = GPPurchaseCode.GP_Invalid_OTP;
                        else if (content == muli_w_otp) result = GPPurchaseCode.GP_Multiple_Wrong_OTP;
                        else if (content == t_out) result = GPPurchaseCode.GP_Time_Out;
                        else if (content == b_low) result = GPPurchaseCode.GP_Balance_Low;
                        else if (content == sim_inac) result = GPPurchaseCode.GP_SIM_Inactive;
                        else result = GPPurchaseCode.GP_Unknown_Error;
                    }
                }
                else result = GPPurchaseCode.GP_WWW_Server_Response_Error;
            }

            return result;
        }

        internal static RobiPurchaseCode GetRobiResult(bool hasSucceed, string srvResponse)
        {
            // The checks follow GetOTPResult step for step, but with the Robi code set. For
            // example, 1326 gives ROBI_Balance_Low, and any unlisted code gives
            // ROBI_Unknown_Error.
            RobiPurchaseCode result = RobiPurchaseCode.ROBI_WWW_Server_Response_Error;
            if (hasSucceed)
            {
                if (IsValidJson(srvResponse))
                {
                    GPOTPResult t = JsonUtility.FromJson<GPOTPResult>(srvResponse);
                    if (t == null) result = RobiPurchaseCode.ROBI_Json_Perse_Error;
                    else
                    {
                        // A status of 0, from a missing key, matches nothing and falls to
                        // ROBI_Unknown_Error.
                        string content = t.statusCode + string.Empty;
                        string msg_del_failed = (1602).ToString();
                        string temp_sys_err = (1603).ToString();
                        string perm_charge_err = (1308).ToString();
                        string bal_low = (1326).ToString();
                        string trans_lim_day = (1319).ToString();
                        string trans_lim_sec = (1318).ToString();
                        if (content == 200.ToString()) result = RobiPurchaseCode.ROBI_Success;
                        else if (content == msg_del_failed) result = RobiPurchaseCode.ROBI_Message_Delivery_Failed;
                        else if (content == temp_sys_err) result = RobiPurchaseCode.ROBI_Temp_Sys_Error;
                        else if (content == perm_charge_err) result = RobiPurchaseCode.ROBI_Permanent_Charge_Error;
                        else if (content == bal_low) result = RobiPurchaseCode.ROBI_Balance_Low;
                        else if (content == trans_lim_day) result = RobiPurchaseCode.ROBI_TransactionLimPerDay;
                        else if (content == trans_lim_sec) result = RobiPurchaseCode.ROBI_TransactionLimPerSec;
                        else result = RobiPurchaseCode.ROBI_Unknown_Error;
                    }
                }
                else result = RobiPurchaseCode.ROBI_WWW_Server_Response_Error;
            }

            return result;
        }

        /// <summary>
        /// This checks shape only: after trimming, the text must start with { and end with }, or
        /// start with [ and end with ]. Nothing is parsed, so "{oops}" passes while "ok" fails, and
        /// callers must still handle a failing parse.
        /// </summary>
        public static bool IsValidJson(string stringValue)
        {
            if (string.IsNullOrEmpty(stringValue)) return false;

            string value = stringValue.Trim();
            if ((value.StartsWith("{") && value.EndsWith("}")) || //For object
            (value.StartsWith("[") && value.EndsWith("]")))      //For array
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// OnComplete fires once on every path. It gets true only when the request succeeded, the
        /// text looks like JSON, parsing gives a non-null T, and GetStatus returns "200".
        /// </summary>
        internal static void ProcessSrvResult<T>(bool hasSucceed, string srvResponse, Action<bool> OnComplete)
        {
            if (hasSucceed)
            {
                if (IsValidJson(srvResponse))
                {
                    T t = JsonUtility.FromJson<T>(srvResponse);
                    if (ReferenceEquals(t, null)) OnComplete.Invoke(false);
                    else
                    {
                        OnComplete.Invoke(GetStatus<T>(t) == 200.ToString() ? true : false);
                    }
                }
                else OnComplete.Invoke(false);
            }
            else OnComplete.Invoke(false);
        }

        /// <summary>
        /// The checks match ProcessSrvResult, but statusCode is compared with 200 as an int. The
        /// pay URL is passed along even when the status is not 200.
        /// </summary>
        internal static void ProcessSrvResultBkash(bool hasSucceed, string srvResponse, Action<bool, string> OnComplete)
        {
            if (hasSucceed)
            {
                if (IsValidJson(srvResponse))
                {
                    BkashPayUrlFetchResult t = JsonUtility.FromJson<BkashPayUrlFetchResult>(srvResponse);
                    if (ReferenceEquals(t, null)) OnComplete.Invoke(false, string.Empty);
                    else
                    {
                        OnComplete.Invoke(t.statusCode == 200 ? true : false, t.paymentUrl);
                    }
                }
                else OnComplete.Invoke(false, string.Empty);
            }
            else OnComplete.Invoke(false, string.Empty);
        }

        /// <summary>
        /// When the response is not JSON-shaped, both ref values keep their previous contents.
        /// Otherwise they are overwritten with the parsed fields.
        /// </summary>
        internal static void TryGetTokenAndTransactionID(string serverResponse, ref string token, ref string transactionID)
        {
            if (IsValidJson(serverResponse))
            {
                GPPhoneNumberResult t = JsonUtility.FromJson<GPPhoneNumberResult>(serverResponse);
                token = t.token;
                transactionID = t.otpTransactionID;
            }
        }

        /// <summary>
        /// This applies the same shape check as TryGetTokenAndTransactionID, writing all three ref
        /// values together or none of them.
        /// </summary>
        internal static void TryBkashData(string serverResponse, ref string payUrl, ref string bkashPaymentID, ref string transactionID)
        {
            if (IsValidJson(serverResponse))
            {
                BkashPayUrlFetchResult t = JsonUtility.FromJson<BkashPayUrlFetchResult>(serverResponse);
                payUrl = t.paymentUrl;
                bkashPaymentID = t.paymentId;
                transactionID = t.transactionID;
            }
        }


        //strongly dependant on T
        //NB: only call it after all the validations are complete
        static string GetStatus<T>(T t)
        {
            // The status field is chosen by comparing T with each known result type, and any other
            // T falls through to the ServerGenericResult branch. In every branch the value already
            // has the target type, so ChangeType hands back the same object. For example, a
            // BkashPurchaseCheckResult whose status is 200 yields "200".
            string status = string.Empty;

            if (typeof(T) == typeof(GPPhoneNumberResult))
            {
                GPPhoneNumberResult val = (GPPhoneNumberResult)Convert.ChangeType(t, typeof(GPPhoneNumberResult));
                status = val.statusCode + string.Empty;
            }
            else if (typeof(T) == typeof(GPOTPResult))
            {
                GPOTPResult val = (GPOTPResult)Convert.ChangeType(t, typeof(GPOTPResult));
                status = val.statusCode + string.Empty;
            }
            else if (typeof(T) == typeof(RobiPurchaseResult))
            {
                RobiPurchaseResult val = (RobiPurchaseResult)Convert.ChangeType(t, typeof(RobiPurchaseResult));
                status = val.statusCode + string.Empty;
            }
            else if (typeof(T) == typeof(RobiRegistrationCheckResult))
            {
                RobiRegistrationCheckResult val = (RobiRegistrationCheckResult)Convert.ChangeType(t, typeof(RobiRegistrationCheckResult));
                status = val.statusCode + string.Empty;
            }else if (typeof(T) == typeof(BkashPayUrlFetchResult))
            {
                BkashPayUrlFetchResult val = (BkashPayUrlFetchResult)Convert.ChangeType(t, typeof(BkashPayUrlFetchResult));
                status = val.statusCode + string.Empty;
            }else if(typeof(T) == typeof(BkashPurchaseCheckResult))
            {
                BkashPurchaseCheckResult val = (BkashPurchaseCheckResult)Convert.ChangeType(t, typeof(BkashPurchaseCheckResult));
                status = val.status + string.Empty;
            }
            else
            {
                ServerGenericResult val = (ServerGenericResult)Convert.ChangeType(t, typeof(ServerGenericResult));
                status = val.statusCode + string.Empty;
            }

            return status;
        }


        public static GPPurchaseCode GetEmulatedResultGP()
        {
            // Flags are checked in a fixed order, and the first one set wins. With both
            // EmulateGPTimeout and EmulateGPWrongOTP set, the result is GP_Time_Out. With no flag
            // set, the result is GP_Json_Perse_Error.
            if (GlobalSettings.EmulateGPPurchase) return GPPurchaseCode.GP_Success;
            else if (GlobalSettings.EmulateGPMultipleWrongOTP) return GPPurchaseCode.GP_Multiple_Wrong_OTP;
            else if (GlobalSettings.EmulateGPTimeout) return GPPurchaseCode.GP_Time_Out;
            else if (GlobalSettings.EmulateGPBalanceLow) return GPPurchaseCode.GP_Balance_Low;
            else if (GlobalSettings.EmulateGPSIMInactive) return GPPurchaseCode.GP_SIM_Inactive;
            else if (GlobalSettings.EmulateGPInvalidOTP) return GPPurchaseCode.GP_Invalid_OTP;
            else if (GlobalSettings.EmulateGPWrongOTP) return GPPurchaseCode.GP_Wrong_OTP;
            else if (GlobalSettings.EmulateGPUnknownError) return GPPurchaseCode.GP_Unknown_Error;
            else if (GlobalSettings.EmulateGPServerResponseError) return GPPurchaseCode.GP_WWW_Server_Response_Error;
            else return GPPurchaseCode.GP_Json_Perse_Error;
        }

        public static RobiPurchaseCode GetEmulatedResultRobi()
        {
            // The same first-match rule applies here. The last two checks read
            // EmulateGPUnknownError and EmulateGPServerResponseError, so those flags also choose
            // the Robi codes when no Robi flag is set.
            if (GlobalSettings.EmulateRobiPurchase) return RobiPurchaseCode.ROBI_Success;
            else if (GlobalSettings.EmulateRobiInsufficientBalance) return RobiPurchaseCode.ROBI_Balance_Low;
            else if (GlobalSettings.EmulateRobiPermanentChargeError) return RobiPurchaseCode.ROBI_Permanent_Charge_Error;
            else if (GlobalSettings.EmulateRobiTemporarySystemError) return RobiPurchaseCode.ROBI_Temp_Sys_Error;
            else if (GlobalSettings.EmulateRobiMessageDeliveryFailed) return RobiPurchaseCode.ROBI_Message_Delivery_Failed;
            else if (GlobalSettings.EmulateRobiTransactionLimitPerDay) return RobiPurchaseCode.ROBI_TransactionLimPerDay;
            else if (GlobalSettings.EmulateRobiTransactionLimitPerSecond) return RobiPurchaseCode.ROBI_TransactionLimPerSec;
            else if (GlobalSettings.EmulateGPUnknownError) return RobiPurchaseCode.ROBI_Unknown_Error;
            else if (GlobalSettings.EmulateGPServerResponseError) return RobiPurchaseCode.ROBI_WWW_Server_Response_Error;
            else return RobiPurchaseCode.ROBI_Json_Perse_Error;
        }

        internal static string GetUIStringForServerResult(GPPurchaseCode result)
        {
            // Codes without their own branch, such as GP_Invalid_OTP and
            // GP_WWW_Server_Response_Error, show "Unknown error!".
            if (result == GPPurchaseCode.GP_Success) return "Success!";
            else if (result == GPPurchaseCode.GP_Wrong_OTP) return "Wrong OTP!";
            else if (result == GPPurchaseCode.GP_Balance_Low) return "Your balance apprears to be low!";
            else if (result == GPPurchaseCode.GP_Json_Perse_Error) return "Could not process server information!";
            else if (result == GPPurchaseCode.GP_Multiple_Wrong_OTP) return "Multiple wrong OTP failure!";
            else if (result == GPPurchaseCode.GP_SIM_Inactive) return "Your SIM is inactive!";
            else if (result == GPPurchaseCode.GP_Time_Out) return "Time out!";
            else return "Unknown error!";
        }

        internal static string GetUIStringForServerResult(RobiPurchaseCode result)
        {
            // ROBI_WWW_Server_Response_Error and ROBI_Json_Perse_Error have no branch, so both
            // show "Unknown error!".
            if (result == RobiPurchaseCode.ROBI_Success) return "Success!";
            else if (result == RobiPurchaseCode.ROBI_Message_Delivery_Failed) return "Message delivery failed";
            else if (result == RobiPurchaseCode.ROBI_Permanent_Charge_Error) return "Permanent charge error!";
            else if (result == RobiPurchaseCode.ROBI_Temp_Sys_Error) return "Temporary system error!";
            else if (result == RobiPurchaseCode.ROBI_TransactionLimPerDay) return "Transaction limit per day is over!";
            else if (result == RobiPurchaseCode.ROBI_TransactionLimPerSec) return "Transaction limit per second is over!";
            else if (result == RobiPurchaseCode.ROBI_Balance_Low) return "Your balance apprears to be low!";
            else return "Unknown error!";
        }
    }
}
