/*
 * Signs the player in with Facebook, then logs in to PlayFab with the Facebook access token. It
 * also reads and writes the player's coin count through PlayFab as the score. Each step runs
 * inside the callback of the step before it, so UI changes happen only after the matching call
 * reports back. Awake sets the static instance so other code can reach this component.
 */
using Fenrinex.NativePlugins;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Fenrinex.Leaderboard
{
public class LeaderboardLoginScore : MonoBehaviour
{

    [SerializeField]
    Button loginFBbtn;
    [SerializeField]
    GameObject beforeLoginUI, afterLoginUI;

    public static LeaderboardLoginScore instance;

    private void Awake()
    {
        instance = this;

        loginFBbtn.onClick.RemoveAllListeners();
        loginFBbtn.onClick.AddListener(() =>
        {
            Login();
        });
    }

    /// <summary>
    /// When the PlayFab login succeeds, the before-login UI is hidden and account info is
    /// requested. The after-login UI appears when that reply arrives; the account details are only
    /// logged.
    /// </summary>
    void Login()
    {
        FenrinexPlugins.social.facebook.SignIn((success, errorMsg, accessToken) =>
        {
            Debug.Log("FB login success? " + success + " error message: " + errorMsg);


            Debug.Log("now lets login to playfab with facebook!");
            FenrinexPlugins.social.playfab.LoginFB(accessToken, loginData =>
            {
                Debug.Log("playfab login with fb success? " + loginData.success + " and error message: " + loginData.errorMsgIfAny);
                if (loginData.success)
                {
                    beforeLoginUI.SetActive(false);
                    FenrinexPlugins.social.playfab.GetAccountInfo(accData =>
                    {
                        if (!afterLoginUI.activeSelf)
                            afterLoginUI.SetActive(true);


                        Debug.Log("Account creation successful? " + accData.success + " and error: " + accData.errorMsgIfAny);
                        Debug.Log("account user name: " + accData.userName);
                        Debug.Log("account email: " + accData.email);
                    });

                }
            });
        });
    }


    /// <summary>
    /// The score is stored as this player's coin count. OnSave may be null; if set, it receives the
    /// success flag.
    /// </summary>
    public void SaveScore(int score, Action<bool> OnSave)
    {
        FenrinexPlugins.social.playfab.SetCoinsOfThisPlayer(score, result =>
        {
            Debug.Log(score + " coin has been set? " + result.success + " any error? " + result.errorMsgIfAny);
            if (OnSave != null)
            {
                OnSave(result.success);
            }
        });

    }
    /// <summary>
    /// OnGet receives the coin count together with the success flag, so callers should check the
    /// flag before using the number.
    /// </summary>
    public void GetScore(Action<int, bool> OnGet)
    {
        Debug.Log("lets get the coin number.");
        FenrinexPlugins.social.playfab.GetCoinsOfThisPlayer((res) =>
        {
            Debug.Log("obtained coin number: " + res.coinNum + " did it succeed? " + res.success + " and error if any: " + res.errorMsgIfAny);
            if (OnGet != null)
            {
                OnGet(res.coinNum, res.success);
            }
        });
    }
}
}
