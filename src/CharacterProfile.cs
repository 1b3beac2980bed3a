/*
 * Asset holding one character's type, butterfly unlock cost, unlock state, portrait, model and
 * description.
 */
using UnityEngine;

public class CharacterProfile : ScriptableObject
{
    public CharacterType type;
    public int unlockCostButterflies;
    public bool isUnlocked;
    public Sprite profilepic;
    public GameObject charmodel;
    public string description;
}
