using UnityEngine;

namespace TelnoDex {
    /// <summary>
    /// Slides a UI panel between its shown position (where the scene puts it) and a hidden
    /// position disabledDistanceY above it.
    /// </summary>
    public class FlyInOutScript : TransitionInOutScript {
        [SerializeField] protected float disabledDistanceY = 600f;
        protected RectTransform rectT;
        protected Vector2 disabledPos;
        Vector2 enabledPos;

        public override void OnInit() {
            rectT = GetComponent<RectTransform>();
            enabledPos = rectT.anchoredPosition;
            disabledPos = enabledPos + new Vector2(0, disabledDistanceY);
        }

        protected override void Apply(float shown) {
            rectT.anchoredPosition = disabledPos + (enabledPos - disabledPos) * shown;
        }
    }
}
