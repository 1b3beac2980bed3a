/*
 * Asset describing one goal set: its title, the fireflies paid when it is claimed, and its goals.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoalSetProfile : ScriptableObject {

    public string setTitle;
    public int fireflyReward;
    public List<GoalProfile> goals;
}
