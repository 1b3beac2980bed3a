/// <summary>The fortune wheel screen.</summary>
public class FortuneWheelUI : GameScreen {
    public override ScreenType screenType { get { return ScreenType.FORTUNE; } }
}
