// Stand-in for the Facebook SDK example's main menu (Facebook.Unity.Example.MainMenu), from which the SDK reaches its
// example menus: only its "Login" button, which logs in with read permissions and shows the result.
namespace Facebook.Unity.Example
{
    public class MainMenu : MenuBase
    {
        protected override void GetGui()
        {
            if (Button("Login")) FB.LogInWithReadPermissions(new[] { "public_profile", "email" }, HandleResult);
        }
    }
}
