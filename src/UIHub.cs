/*
 * Tracks a stack of open menu screens on a single scene component and derives the game's menu
 * state from it. LoadScreen picks a serialized screen by type, loads it, pushes it and raises a
 * menu-changed event. UnloadLast pops the top screen, then either reloads the screen beneath it
 * or, once the stack is empty, ends the HUD's menu transition. Every static member except
 * RestartGame reads instance, so Awake must have run first.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// INGAME is an alias for BLANK, so both hold 0 and compare equal.
/// </summary>
public enum MenuState { BLANK, FROZE, MENU, INGAME = BLANK };
public enum ScreenType { MAIN, MARKET, OPTIONS, FORTUNE, HERO_SHOP, GAME_OVER, IN_GAME };

public class UIHub : MonoBehaviour
{
	public static UIHub instance;

	public const float animateTime_Default = 0.4f;

	[SerializeField] private FlierManager gameHUD;
	[SerializeField] private MarketUI marketUI;
	[SerializeField] private GameOverUI gameOverUI;
	[SerializeField] private FortuneWheelUI fortuneWheelUI;
	[SerializeField] private HeroShopUI heroShopUI;
	[SerializeField] private OptionsUI optionsUI;

	/// <summary>
	/// The last element is the top screen, and each entry is cast back to IGameScreen.
	/// </summary>
	public List<MonoBehaviour> screenStack = new List<MonoBehaviour>();

	void Awake() { instance = this; }

	public static void RestartGame(int timeScale) { ReferenceHub.instance.resetManager.ResetGame(timeScale); }

	public static bool IsGamePaused() { return instance.gameHUD.isPaused; }

	public static MenuState menuState{ get {
			int min = 0;

			// A dead hero lets one stacked screen stay open without counting as MENU. For example,
			// with one screen open the state falls through to FROZE or BLANK.
			if (PlayerManager.heroState == HeroState.DEAD) { min = 1; }

			if (instance.screenStack.Count > min) { return MenuState.MENU; }

			if (IsGamePaused()) { return MenuState.FROZE; }

			return MenuState.BLANK;
	}}

	public static ScreenType currentScreenType { get {
			if (instance == null || instance.screenStack.Count == 0) { return ScreenType.MAIN; }

			return (instance.screenStack[instance.screenStack.Count - 1] as IGameScreen).screenType;
	}}

	public static void LoadScreen(ScreenType type, int stateCode = -1) { instance.Load(type, stateCode); }

	void Load(ScreenType type, int stateCode = -1) {

		// This is checked before the push, so the transition only starts when the first screen
		// opens.
		if (instance.screenStack.Count == 0) { instance.gameHUD.MenuTransitionManager(true); }	//Activar transición al primer menú

		IGameScreen gameMenu = null;

		switch (type)
		{
			case ScreenType.OPTIONS: gameMenu = optionsUI; break;
			case ScreenType.HERO_SHOP: gameMenu = heroShopUI; break;
			case ScreenType.MARKET: gameMenu = marketUI; break;
			case ScreenType.FORTUNE: gameMenu = fortuneWheelUI; break;
			case ScreenType.GAME_OVER: gameMenu = gameOverUI; break;
        }

		gameMenu.Load(stateCode, null);

		screenStack.Add(gameMenu as MonoBehaviour);
        FlierManager.RaiseMenuChangedEvent();
    }

	public static void UnloadLast() {

		instance.screenStack.RemoveAt(instance.screenStack.Count - 1);

		if (instance.screenStack.Count > 0) {
			(instance.screenStack[instance.screenStack.Count - 1] as IGameScreen).Load(-1, null);
		}
		else { instance.gameHUD.MenuTransitionManager(false); }

        FlierManager.RaiseMenuChangedEvent();
	}
}
