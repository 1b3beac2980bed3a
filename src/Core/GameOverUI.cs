/// <summary>The screen shown when the run ends.</summary>
public class GameOverUI : GameScreen {
    public override ScreenType screenType { get { return ScreenType.GAME_OVER; } }
}
