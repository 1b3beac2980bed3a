/*
 * Animates a ScrollRect's vertical position from one normalized value to another and swaps which
 * copy of the player's row is visible along the way. MoveScroll snapshots the graphics of the list
 * content, the real player row and a placeholder row, then hides the list. After a short real-time
 * delay, a coroutine shows the list and placeholder, hides the real row and enables movement.
 * Update moves at constant speed, slows down near the target and snaps onto it, and
 * PlayerEntryReached swaps the placeholder back for the real row.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenrinex.Leaderboard {
    public class LeaderboardScrollAnimation : MonoBehaviour {
        #region Unity serialized fields
        [SerializeField] private ScrollRect scroll;

        [SerializeField] private Transform content;

        [SerializeField] private LeaderboardPlayerEntryAnimation playerEntryPlaceholder;
		
		/// <summary>
		/// Speed in normalized scroll units per second; with 1, crossing the full 0..1 range takes
		/// about one second before braking starts.
		/// </summary>
		[SerializeField] private float scrollSpeed = 1f;

		[SerializeField] private float acceleration = -0.2f;
        #endregion

        #region Helper classes
        [System.Serializable]
        public class LeaderUI {
            public MaskableGraphic[] allGraphics;
            public bool[] allGraphicsStatesInitial;

            public LeaderUI(Transform t) {
                // The parameterless overload includes the transform's own components but skips
                // those on inactive GameObjects, so those are never toggled.
                allGraphics = t.GetComponentsInChildren<MaskableGraphic>();
                allGraphicsStatesInitial = new bool[allGraphics.Length];

                for (int i = 0; i < allGraphics.Length; i++) {
                    allGraphicsStatesInitial[i] = allGraphics[i].enabled;
                }
            }

            /// <summary>
            /// Only graphics that were enabled at capture follow visible; the rest are set back to
            /// disabled.
            /// </summary>
            public void SetActive(bool visible) {
                for (int i = 0; i < allGraphics.Length; i++) {
                    if (allGraphicsStatesInitial[i]) {
                        allGraphics[i].enabled = visible;
                    }
                    else {
                        allGraphics[i].enabled = allGraphicsStatesInitial[i];
                    }
                }
            }
        }
        #endregion

        #region Private variables
		private bool willMoveScroll = false;
		private bool willDecel = false;

		private LeaderUI ldUI;
		private LeaderUI playerEntryUI, playerEntryPlaceholderUI;

		private Vector3 target = new Vector3();

        private float u, v, t;
        private float fromPos;
        /// <summary>
        /// Distance from start to target, fixed when MoveScroll is called; braking begins once the
        /// remaining distance falls under 15% of it, so a move from 0 to 1 starts braking below
        /// 0.15.
        /// </summary>
        private float initialDist;
        #endregion

        #region Unity methods
        private void Start () {
			willMoveScroll = false;

            ldUI = playerEntryUI = playerEntryPlaceholderUI = null;
        }

        private void Update() {
			if (willMoveScroll) {
				Vector3 scrollPos = new Vector3(scroll.verticalNormalizedPosition, 0, 0);
				// The willDecel guard makes this run once per move, and u captures the cruising
				// speed to brake from.
				if (Vector3.Distance(scrollPos, target) < 0.15f * initialDist && !willDecel) {
					willDecel = true;
					u = scrollSpeed;
					t = v = 0;
				}

				if (willDecel) {
					t += Time.deltaTime;
					// Lerp clamps t to 1, so the speed falls from scrollSpeed to a third of it
					// over the first second of braking and then stays there; with scrollSpeed 1 it
					// ends at about 0.33 per second.
					v = Mathf.Lerp(u, u / 3f, t);
					scrollPos = Vector3.MoveTowards(scrollPos, target, v * Time.deltaTime);
				}
				else
					scrollPos = Vector3.MoveTowards(scrollPos, target, scrollSpeed * Time.deltaTime);

				// Snaps to the target and clears all motion state so the next MoveScroll starts
				// fresh.
				if (Vector3.Distance(scrollPos, target) < 0.001f) {
                    scrollPos = target;
					scroll.verticalNormalizedPosition = target.x;
					willMoveScroll = false;
					t = v = u = 0;
					willDecel = false;
				}

				scroll.verticalNormalizedPosition = scrollPos.x;
			}

			// Runs every frame, moving or not, keeping both positions inside 0..1.
			scroll.verticalNormalizedPosition = Mathf.Clamp01(scroll.verticalNormalizedPosition);
			scroll.horizontalNormalizedPosition = Mathf.Clamp01(scroll.horizontalNormalizedPosition);
		}
        #endregion

		#region Public utility methods
		public void MoveScroll(float fromPosition, float toPosition, Transform playerEntry) {
			target = new Vector3(toPosition, 0f, 0f);
			initialDist = Vector3.Distance(new Vector3(fromPosition, 0f, 0f), target);
			fromPos = fromPosition;
            scroll.verticalNormalizedPosition = fromPosition;

            // Restore the list and the placeholder captured by an earlier call before they are
            // captured again, or their hidden state would become the new initial state.
            if (ldUI != null)
                ldUI.SetActive(true);
            // Captured after the restore above so the snapshot records the visible state as the
            // initial one.
            ldUI = new LeaderUI(content);
            playerEntryUI = new LeaderUI(playerEntry);
            if (playerEntryPlaceholderUI != null)
                playerEntryPlaceholderUI.SetActive(true);
            playerEntryPlaceholderUI = new LeaderUI(playerEntryPlaceholder.transform);

            willDecel = false;
			ldUI.SetActive(false);
            playerEntryPlaceholderUI.SetActive(false);
			// WaitForSecondsRealtime ignores Time.timeScale, while the movement in Update uses
			// scaled Time.deltaTime.
			StartCoroutine(StartMoveAfterDelay(0.1f));
		}
		#endregion

		#region  Coroutines
		System.Collections.IEnumerator StartMoveAfterDelay(float delay) {
			yield return new WaitForSecondsRealtime(delay);

			// Reapplies the start position right before motion begins so Update measures from
			// fromPosition.
			scroll.verticalNormalizedPosition = fromPos;
			willMoveScroll = true;
			ldUI.SetActive(true);
            Debug.LogWarning("player entry movejjjj");
            playerEntryPlaceholderUI.SetActive(true);
            playerEntryUI.SetActive(false);
        }
		#endregion

		/// <summary>
		/// MoveScroll must have run first, since both snapshots are null until then.
		/// </summary>
		public void PlayerEntryReached() {
            playerEntryPlaceholderUI.SetActive(false);
            playerEntryUI.SetActive(true);
        }
    }
}
