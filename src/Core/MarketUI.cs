/// <summary>The market screen; the gem shop lives in its view.</summary>
public class MarketUI : GameScreen {
    public override ScreenType screenType { get { return ScreenType.MARKET; } }
}
