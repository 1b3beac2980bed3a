/*
 * On each press it records where the primary pointer went down. On release it measures the drag,
 * and if the drag's longer axis reaches swipeThreshold, OnSwipe fires with the direction of that
 * axis.
 */
using System;
using UnityEngine;

/// <summary>Turns a mouse or touch drag longer than the threshold into a swipe direction.</summary>
public class InputManager : MonoBehaviour {
    public event Action<Dir> OnSwipe;
    [SerializeField] float swipeThreshold = 50f;
    Vector3 downPos;
    bool down;

    void Update() {
        if (Input.GetMouseButtonDown(0)) {
            downPos = Input.mousePosition;
            down = true;
        }
        if (down && Input.GetMouseButtonUp(0)) {
            down = false;
            var d = Input.mousePosition - downPos;
            if (Mathf.Max(Mathf.Abs(d.x), Mathf.Abs(d.y)) < swipeThreshold) { return; }
            // A drag of (80, -120) is mostly vertical and points down, so it gives DOWN; equal
            // lengths count as horizontal.
            Dir dir = Mathf.Abs(d.x) >= Mathf.Abs(d.y) ? (d.x > 0 ? Dir.RIGHT : Dir.LEFT) : (d.y > 0 ? Dir.UP : Dir.DOWN);
            if (OnSwipe != null) { OnSwipe(dir); }
        }
    }
}
