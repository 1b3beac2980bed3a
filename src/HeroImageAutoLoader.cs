using UnityEngine;
using UnityEngine.UI;

public class HeroImageAutoLoader : MonoBehaviour {
  public bool isOnDeath;
  public Image targetImage;

  Text valueText;

  void Start () {
    PlayerManager.instance.madHeroManager.heroChanged += HeroUpdate;
    // Shows the death camera picture when isOnDeath is set, otherwise the profile picture.
    targetImage.sprite = isOnDeath ? PlayerManager.instance.madHeroManager.currentlySelectedHeroProfile.deathCamPicture :
      PlayerManager.instance.madHeroManager.currentlySelectedHeroProfile.profilePicture;

  }
  void OnDestroy () {
    // Unsubscribes so the hero manager does not keep calling into a destroyed component.
    PlayerManager.instance.madHeroManager.heroChanged -= HeroUpdate;
  }
  void HeroUpdate (MadHeroProfile profile) {
    targetImage.sprite = isOnDeath ? profile.deathCamPicture : profile.profilePicture;

  }

}
