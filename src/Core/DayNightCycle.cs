using System;
using UnityEngine;

/// <summary>Moves from day to night to late night and back, one mode every few seconds.</summary>
public class DayNightCycle : MonoBehaviour {
    public enum DayNightMode { Day, Night, LateNight }

    public static DayNightCycle instance;
    public event Action<DayNightMode> OnChangeDayNightMode;

    [SerializeField] float secondsPerMode = 60f;
    public DayNightMode mode { get; private set; }
    float elapsed;

    void Awake() {
        instance = this;
        mode = DayNightMode.Day;
    }

    void Update() {
        elapsed += Time.deltaTime;
        if (elapsed < secondsPerMode) { return; }
        elapsed -= secondsPerMode;
        mode = (DayNightMode)(((int)mode + 1) % 3);
        if (OnChangeDayNightMode != null) { OnChangeDayNightMode(mode); }
    }
}
