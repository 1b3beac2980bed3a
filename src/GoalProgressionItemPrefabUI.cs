using UnityEngine;
using UnityEngine.UI;

public class GoalProgressionItemPrefabUI : MonoBehaviour {

    public Color normalTextColor;
    public Color completedTextColor;

    public Text progressText;
    public Image iconImage;

    public void Load(GoalTrack gdd) {
        progressText.text = string.Format("{0}/{1}", gdd.progress, gdd.target);
        progressText.color = (gdd.isComplete ? completedTextColor : normalTextColor); ;
        iconImage.color = (gdd.isComplete ? completedTextColor : normalTextColor); ;
        if(gdd.goalSprite != null) {
            iconImage.sprite = gdd.goalSprite;
        }
	}
}
