/*
 * Serializable data for one goal: its id, target count and optional icon.
 */
using System;
using UnityEngine;

[Serializable]
public class GoalProfile {

    public GoalID id;
    public int targetScore;
    public Sprite goalSprite;
}
