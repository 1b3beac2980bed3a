/*
 * Counts in-game minutes in a HardData counter that other components read through
 * GetTimeDataInMinutes. The first instance survives scene loads, and any later one destroys
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using FishSpace;
using UnityEngine;

public class Timekeeper : MonoBehaviour {

    public static Timekeeper instance;
    HardData<int> minutesElapsedWhileInGame;
    // Use this for initialization
    void Start () {
       
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public HardData<int> GetTimeDataInMinutes()
    {
        return minutesElapsedWhileInGame;
    }
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            minutesElapsedWhileInGame = new HardData<int>("TOTAL_INGAME_MINUTES", 0);
            StartCoroutine(CountInGameMinutes());
        }
        else
        {
            Destroy(gameObject);
        }
    }


    IEnumerator CountInGameMinutes()
    {
        // Unscaled waits: the first minute is added after 30 real seconds, then one every 60, so a
        // 90-second session counts 2.
        yield return new WaitForSecondsRealtime(30);
        while (true)
        {
            minutesElapsedWhileInGame.value++;
            Debug.Log("Timekeeper logged " + minutesElapsedWhileInGame.value);
            yield return new WaitForSecondsRealtime(60);
        }
    }
}
