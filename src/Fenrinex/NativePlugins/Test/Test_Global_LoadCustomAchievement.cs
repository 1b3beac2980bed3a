/*
 * Loads achievements into a custom list. A button calls
 * social.googleOrApple.LoadAchievementsForCustomUI, and the callback builds one row per
 * AchievementData under content, each filled by Test_Global_AchievementView. The achievement panel
 * is then shown. The panel is hidden on each enable, and the button is disabled until the load
 * returns.
 */
using Fenrinex.NativePlugins;
using UnityEngine;
using UnityEngine.UI;

namespace Fenrinex.NativePlugins.Test
{
    public class Test_Global_LoadCustomAchievement : MonoBehaviour
    {
        [SerializeField]
        private Button showCustomAchievementBtn;

        [SerializeField]
        private GameObject achievement;

        [SerializeField]
        private GameObject content;

        [SerializeField]
        private Transform achievementPrefab;

        private void OnEnable()
        {
            // The panel is hidden here so it appears only after a load has filled it.
            achievement.SetActive(false);

            showCustomAchievementBtn.onClick.RemoveAllListeners();
            showCustomAchievementBtn.onClick.AddListener(() => {
                showCustomAchievementBtn.interactable = false;
                FenrinexPlugins.social.googleOrApple.LoadAchievementsForCustomUI((AchievementData[] acData) =>
                {
                    // Every load replaces the rows of the previous one.
                    foreach (Transform old in content.transform) Destroy(old.gameObject);
                    for (int index = 0; index < acData.Length; index++)
                    {
                        AchievementData achievementData = acData[index];
                        // Each row copies the prefab at the prefab's own position and rotation.
                        // The prefab must carry a Test_Global_AchievementView, because the next
                        // lines call Set on it.
                        Transform row = Instantiate(achievementPrefab, achievementPrefab.position, achievementPrefab.rotation);
                        // Row names follow array order, for example ach_0, ach_1, ach_2.
                        row.gameObject.name = "ach_" + index;
                        row.GetComponent<Test_Global_AchievementView>().Set(achievementData);
                        // Passing true to SetParent keeps the world position the row took from the
                        // prefab.
                        row.SetParent(content.transform, true);
                    }
                    showCustomAchievementBtn.interactable = true;
                    // For an empty array the panel still opens, with no rows.
                    achievement.SetActive(true);
                });
            });
        }
    }
}
