/*
 * Fills one achievement row from an AchievementData. The title and image are always set. The rest
 * of the row follows one of three states, checked in this order: hidden, completed, then in
 * progress. Test_Global_LoadCustomAchievement creates these rows and calls Set on each.
 */
using Fenrinex.NativePlugins;
using UnityEngine;
using UnityEngine.UI;

namespace Fenrinex.NativePlugins.Test
{
    public class Test_Global_AchievementView : MonoBehaviour
    {
        [SerializeField]
        private Text achievementTitle;

        [SerializeField]
        private Text achievementWorth;

        [SerializeField]
        private Text description;

        [SerializeField]
        private GameObject hiddenObject;

        [SerializeField]
        private GameObject tick;

        [SerializeField]
        private GameObject cross;

        [SerializeField]
        private GameObject descriptionObj;

        [SerializeField]
        private Image completionImg;

        [SerializeField]
        private RawImage achievementImg;

        public void Set(AchievementData data)
        {
            achievementTitle.text = data.achievementTitle;

            // Hidden wins over completion: a hidden achievement shows no tick, cross, progress bar
            // or description, even when hasItBeenCompleted is true.
            if (data.isItHidden)
            {
                tick.SetActive(false);
                cross.SetActive(false);
                completionImg.gameObject.SetActive(false);
                descriptionObj.SetActive(false);
            }
            else if (data.hasItBeenCompleted == true)
            {
                tick.SetActive(true);
                cross.SetActive(false);
                completionImg.gameObject.SetActive(true);
                // A completed achievement always shows a full bar, whatever completionPart holds.
                completionImg.fillAmount = 1;
                descriptionObj.SetActive(true);
                description.text = data.descriptionAfterAchievement;
            }
            else
            {
                tick.SetActive(false);
                cross.SetActive(true);
                completionImg.gameObject.SetActive(true);
                // completionPart is read as a percentage, so 40 gives a fill of 0.4 and 100 gives
                // a full bar.
                completionImg.fillAmount = (data.completionPart / 100f);
                descriptionObj.SetActive(true);
                description.text = data.descriptionBeforeAchievement;
            }

            // The image is set in every state, hidden included.
            achievementImg.texture = data.achievementImage;
        }
    }
}
