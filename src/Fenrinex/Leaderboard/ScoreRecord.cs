/*
 * Holds the UI references for one leaderboard row and fills its rank, name and score text. It also
 * keeps an optional LeaderEntryDescriptor, calling Change(false) when one is attached and
 * Change(true) on reset.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenrinex.Leaderboard {
    public class ScoreRecord : MonoBehaviour {
        #region Unity serialized fields
        [SerializeField]
        private Text entryRank;

        [SerializeField]
        private Text entryName;

        [SerializeField]
        private Text entryScore;

        [SerializeField]
        private Image photo;

        [SerializeField]
        private Image banner;
        #endregion

        #region Properties
        public Text EntryRank {
            get { return entryRank; }
        }

        public Text EntryName {
            get { return entryName; }
        }

        public Text EntryScore {
            get { return entryScore; }
        }

        public Image Photo {
            get { return photo; }
        }

        public Image Banner {
            get { return banner; }
        }
        #endregion

        #region Private variables
        /// <summary>
        /// Stays null until SetDescriptor runs; ResetWithDescriptor depends on it.
        /// </summary>
        private LeaderEntryDescriptor desc;
        #endregion

        #region Public utility methods
        public void WriteRecord(string rank, string name, string score){
            entryRank.text = rank;
            entryName.text = name;
            entryScore.text = score;
        }

        /// <summary>
        /// Change(false) is applied immediately on attach, so passing null throws here.
        /// </summary>
        public void SetDescriptor(LeaderEntryDescriptor desc){
            this.desc = desc;
            this.desc.Change(false);
        }

        /// <summary>
        /// With no descriptor attached it logs a warning naming this GameObject and returns without
        /// changes.
        /// </summary>
        public void ResetWithDescriptor () {
            if (desc == null)
            {
                Debug.LogWarning("bujhtesi na "  +  gameObject.name);
                return;
            }

            desc.Change(true);
        }
        #endregion
    }
}
