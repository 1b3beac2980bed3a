/*
 * Lets the inspector either drive or mirror a ScrollRect's normalized scroll position every frame.
 * With setFlag on, the serialized values are pushed into the ScrollRect: pos as one vector or x
 * and y separately, depending on isVector. With setFlag off, the current position is copied back
 * into those same fields so it can be watched. Both axes are clamped to the range 0 to 1 at the
 * end of each frame.
 */
using Fenrinex.NativePlugins;
using UnityEngine;
using UnityEngine.UI;


namespace Fenrinex.NativePlugins.Test
{
    public class Test_ScrollUnityFunctionality : MonoBehaviour
    {
        [SerializeField]
        ScrollRect scroll;

        [SerializeField]
        float x;

        [SerializeField]
        float y;

        [SerializeField]
        Vector2 pos;

        [SerializeField]
        bool setFlag;

        [SerializeField]
        bool isVector;

        void Start()
        {
            // The ScrollRect on this same GameObject replaces whatever was assigned in the
            // inspector, so one must be present here.
            scroll = this.GetComponent<ScrollRect>();
            // This sets a starting vertical position before the first Update.
            scroll.verticalNormalizedPosition = .39999998f;
        }

        // Update is called once per frame
        void Update()
        {
            if (setFlag)
            {
                if (isVector)
                {
                    scroll.normalizedPosition = pos;
                }
                else
                {
                    scroll.horizontalNormalizedPosition = x;
                    scroll.verticalNormalizedPosition = y;
                }
            }
            else
            {
                if (isVector)
                {
                    // In mirror mode only the fields chosen by isVector are refreshed; the others
                    // keep their earlier values.
                    pos = scroll.normalizedPosition;
                }
                else
                {
                    x = scroll.horizontalNormalizedPosition;
                    y = scroll.verticalNormalizedPosition;
                }
            }
            // Clamping runs in both modes, so a pushed value such as y = 1.5 is pulled back to 1
            // in the same frame.
            scroll.verticalNormalizedPosition = Mathf.Clamp01(scroll.verticalNormalizedPosition);
            scroll.horizontalNormalizedPosition = Mathf.Clamp01(scroll.horizontalNormalizedPosition);
        }
    }
}
