using UnityEngine;

/// <summary>
/// Hands the intro over to the game: activates the loading object, whose own scripts load the game.
/// </summary>
public class IntroCameraEventScript : MonoBehaviour {

  public GameObject loadingObject;

  public void TalkToLoadingObject () {
    loadingObject.SetActive (true);
  }
}
