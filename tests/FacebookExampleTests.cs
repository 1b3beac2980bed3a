/*
 * Drives the example menus by clicking and typing on labelled controls, then checks the response
 * text each menu shows and logs. Every test starts the "facebook-examples" program afresh with
 * TestKit.Start and reads the result through the menu object's MenuBase component. The app-link
 * cases set APP_LINK before that start so the program sees it.
 */
using System.Linq;
using Facebook.Unity.Example;
using UnityEngine;
using Xunit;

public class FacebookExampleTests
{
    /// <summary>
    /// Finds the menu's object by name and reads LastResponse from its MenuBase component, so the
    /// name given must be an object that carries one.
    /// </summary>
    static string Response(string menu) => Host.Find(menu).GetComponent<MenuBase>().LastResponse;

    // With the app opened by a link, or not.
    [Theory]
    [InlineData("AccessTokenMenu", "Refresh Access Token", null, "Error response: No current access token to refresh: log in first")]
    [InlineData("AppLinks", "Get App Link", "https://fb.me/game?ref=ad", "Success response: {\"url\":\"https://fb.me/game?ref=ad\",\"did_complete\":true}")]
    [InlineData("AppLinks", "Fetch Deferred App Link", "https://fb.me/game?ref=ad", "Success response: {\"url\":\"https://fb.me/game?ref=ad\",\"did_complete\":true}")]
    [InlineData("AppLinks", "Get App Link", null, "Success response: {\"url\":\"\",\"did_complete\":true}")]
    public void Menus_EachButtonShowsItsResult(string menu, string button, string appLink, string shown)
    {
        // A null value removes the variable, which is the case of an app not opened by a link. The
        // finally block clears it so later tests never start with a link.
        System.Environment.SetEnvironmentVariable("APP_LINK", appLink);
        try
        {
            TestKit.Start("facebook-examples");
            Assert.True(Host.Click(button));
            Assert.Equal(shown, Response(menu));
            // The log must also carry the same text after the menu's name, e.g. "AppLinks result:
            // Success response: ...".
            Assert.Contains(menu + " result: " + shown, TestKit.Logs);
        }
        finally { System.Environment.SetEnvironmentVariable("APP_LINK", null); }
    }

    [Fact]
    public void AccessToken_AfterLoginOnTheMainMenuEachRefreshGivesANewToken()
    {
        TestKit.Start("facebook-examples");
        Assert.True(Host.Click("Login"));
        Assert.StartsWith("Success response: {\"user_id\":", Response("MainMenu"));
        // The list starts with the token from the login, and each refresh adds one more, so
        // tokens[i + 1] is always the token that refresh just made.
        var tokens = new System.Collections.Generic.List<string> { Facebook.Unity.AccessToken.CurrentAccessToken.TokenString };
        for (int i = 0; i < 2; i++)
        {
            Host.Click("Refresh Access Token");
            tokens.Add(Facebook.Unity.AccessToken.CurrentAccessToken.TokenString);
            Assert.StartsWith("Success response: {\"access_token\":\"" + tokens[i + 1], Response("AccessTokenMenu"));
        }
        // Three distinct values mean the login token and both refreshed tokens all differ.
        Assert.Equal(3, tokens.Distinct().Count());
    }

    [Fact]
    public void Pay_TheTypedProductIsPaidForAndAnswersUnpaid()
    {
        TestKit.Start("facebook-examples");
        Assert.True(Host.Type("Product:", "coin_pack"));
        Host.Click("Call Pay");
        // The typed product comes back in the error with a quantity of 1.
        Assert.Equal("Error response: Payment of 1 x coin_pack not completed: unpaid", Response("Pay"));
    }
}
