/*
 * Supplies a visibility predicate to the FlierController on the same object. The panel is enabled
 * only in the menu state while the hero shop or the market screen is current.
 */
using UnityEngine;

public class BottomCurrencyPanel : MonoBehaviour {
	FlierController item;

	// Use this for initialization
	void Awake () {
		item = GetComponent<FlierController> ();
		item.Init (EnableCondition, this, null);
	}

	/// <summary>
	/// Undoes the Init call made in Awake.
	/// </summary>
	void OnDestroy(){
		item.DeInit ();
	}

	MenuState menuState{ get { return UIHub.menuState; } }
	HeroState heroState{ get { return PlayerManager.heroState; } }

	private bool EnableCondition(){
		if (menuState == MenuState.MENU) {
			switch (UIHub.currentScreenType) {
			case ScreenType.HERO_SHOP:
			case ScreenType.MARKET:
				return true;
			default:
				return false;
			}
		}
		return false;
	}
}
