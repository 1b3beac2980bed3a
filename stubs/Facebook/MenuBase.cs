// Stand-in for the Facebook SDK's example base menu (Facebook.Unity.Example.MenuBase): an IMGUI screen drawn each
// frame through OnGUI, with a button and a labelled text field helper, that shows (logs) each call's result.
using UnityEngine;

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        /// <summary>The last result, shown under the menu.</summary>
        public string LastResponse { get; protected set; } = "";

        protected abstract void GetGui();

        protected void OnGUI()
        {
            GUILayout.Label(GetType().Name);
            GetGui();
            if (LastResponse.Length > 0) GUILayout.Label(LastResponse);
        }

        protected bool Button(string label) => GUILayout.Button(label);

        protected void LabelAndTextField(string label, ref string text)
        {
            GUILayout.Label(label);
            text = GUILayout.TextField(text);
        }

        protected void HandleResult(IResult result)
        {
            if (result == null) LastResponse = "Null response";
            else if (!string.IsNullOrEmpty(result.Error)) LastResponse = "Error response: " + result.Error;
            else if (result.Cancelled) LastResponse = "Cancelled response";
            else if (!string.IsNullOrEmpty(result.RawResult)) LastResponse = "Success response: " + result.RawResult;
            else LastResponse = "Empty response";
            Debug.Log(GetType().Name + " result: " + LastResponse);
        }
    }
}
