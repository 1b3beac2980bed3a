using Facebook.Unity.Example;
using UnityEngine;
using Xunit;

public class FacebookExampleTests
{
    static string Response(string menu) => Host.Find(menu).GetComponent<MenuBase>().LastResponse;

    // F1, F2
    [Theory]
    [InlineData("AccessTokenMenu", "Refresh Access Token", "Error response: No current access token to refresh: log in first")]
    [InlineData("AppLinks", "Get App Link", "Success response: {\"url\":\"\",\"did_complete\":true}")]
    [InlineData("AppLinks", "Fetch Deferred App Link", "Success response: {\"url\":\"\",\"did_complete\":true}")]
    public void Menus_EachButtonShowsItsResult(string menu, string button, string shown)
    {
        TestKit.Start("facebook-examples");
        Assert.True(Host.Click(button));
        Assert.Equal(shown, Response(menu));
        Assert.Contains(menu + " result: " + shown, TestKit.Logs);
    }

    [Fact]
    public void AccessToken_RefreshGivesTheLoggedInUserANewToken()
    {
        TestKit.Start("facebook-examples");
        Facebook.Unity.FB.LogInWithReadPermissions(null, null);
        string old = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;
        Host.Click("Refresh Access Token");
        Assert.StartsWith("Success response: {\"access_token\":\"" + Facebook.Unity.AccessToken.CurrentAccessToken.TokenString, Response("AccessTokenMenu"));
        Assert.NotEqual(old, Facebook.Unity.AccessToken.CurrentAccessToken.TokenString);
    }

    // F3
    [Fact]
    public void Pay_TheTypedProductIsPaidForAndAnswersUnpaid()
    {
        TestKit.Start("facebook-examples");
        Assert.True(Host.Type("Product:", "coin_pack"));
        Host.Click("Call Pay");
        Assert.Equal("Error response: Payment of 1 x coin_pack not completed: unpaid", Response("Pay"));
    }
}
