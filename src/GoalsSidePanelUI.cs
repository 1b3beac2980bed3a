/*
 * Side-panel component whose Start and Update are empty, so it runs no logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoalsSidePanelUI : MonoBehaviour {

	void Start () {
        
    }
	
	void Update () {
    }
}
