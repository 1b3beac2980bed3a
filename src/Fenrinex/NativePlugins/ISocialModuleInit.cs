namespace Fenrinex.NativePlugins
{
    /// <summary>
    /// Starts each social service; FenrinexPlugins calls these once on Awake.
    /// </summary>
    public interface ISocialModuleInit
    {
        void InitGoogleOrApple();
        void InitFacebook();
        void InitPlayFab();
    }

    /// <summary>
    /// How the player logged in to PlayFab.
    /// </summary>
    public enum LoginMethod
    {
        Playfab,
        Facebook
    }

    /// <summary>
    /// Which friends a Facebook app request may go to.
    /// </summary>
    public enum AppRequestFilter
    {
        NofilterBasicAppRequest
    }
}
