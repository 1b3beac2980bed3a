/// <summary>The options screen.</summary>
public class OptionsUI : GameScreen {
    public override ScreenType screenType { get { return ScreenType.OPTIONS; } }
}
