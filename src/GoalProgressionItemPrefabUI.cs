/*
 * Shows a track's progress as text such as "3/10" and tints the text and icon by completion.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoalProgressionItemPrefabUI : MonoBehaviour {

    public Color normalTextColor;
    public Color completedTextColor;

    public Text progressText;
    public Image iconImage;

    public void Load(GoalTrack track) {
        progressText.text = string.Format("{0}/{1}", track.progress, track.target);
        progressText.color = (track.isComplete ? completedTextColor : normalTextColor); ;
        iconImage.color = (track.isComplete ? completedTextColor : normalTextColor); ;
        // The icon is replaced only when the track has a sprite; otherwise the one already
        // assigned stays.
        if(track.goalSprite != null) {
            iconImage.sprite = track.goalSprite;
        }
	}
}
