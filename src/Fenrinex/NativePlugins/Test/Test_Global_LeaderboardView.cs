/*
 * Displays one leaderboard row from ready-made strings and a texture, adding a fixed "Score is: "
 * prefix to the score. Test_Global_LoadCustomLeaderboard creates and fills these rows.
 */
using Fenrinex.NativePlugins;
using UnityEngine;
using UnityEngine.UI;

namespace Fenrinex.NativePlugins.Test
{
    public class Test_Global_LeaderboardView : MonoBehaviour
    {
        [SerializeField]
        private Text uuidTXT, rankTXT, usrNameTXT, usrScoreTXT;

        [SerializeField]
        private RawImage profilePicIMG;

        public void Set(string uuid, string rank, Texture2D profilePic, string userName, string scoreTxt)
        {
            uuidTXT.text = uuid;
            rankTXT.text = rank;
            usrNameTXT.text = userName;
            usrScoreTXT.text = "Score is: " + scoreTxt;
            profilePicIMG.texture = profilePic;
        }
    }
}
