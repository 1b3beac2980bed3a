using FishSpace;
using UnityEngine;

public class screenshot : MonoBehaviour {


    HardData<int> counter;

    // Use this for initialization
    void Start () {

        counter = new HardData<int>("SC_COUNT0", 0);

	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Tab))
        {
            // Each Tab press writes a new PNG; the post-increment numbers the first file 0 and
            // advances the counter.
            ScreenCapture.CaptureScreenshot("C:/Users/Bravovia/Desktop/CaptureShot/garrelioImg_" + (counter.value++) + ".png");
        }
	}
}
