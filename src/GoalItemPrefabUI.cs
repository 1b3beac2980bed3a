/*
 * Fills one goal row from a GoalTrack: it sets the description text and its colour by completion,
 * shows the tick and hides the highlight when complete, and dims the tick background to half
 * alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoalItemPrefabUI : MonoBehaviour {

    public Color normalTextColor;
    public Color completedTextColor;

    public Text description;
    public GameObject tickObject;
    public GameObject highlightObject;
    public Image tickBGImage;

    public void Load(GoalTrack track) {

        description.text = track.description;
        description.color = (track.isComplete ? completedTextColor : normalTextColor);
        tickObject.SetActive(track.isComplete);
        highlightObject.SetActive( ! track.isComplete);
        tickBGImage.color = new Color(1f, 1f, 1f, (track.isComplete ? 0.5f : 1f));
    }
}
