using System;
using UnityEngine;

/// <summary>A screen that UIHub stacks: shown by Load, closed through UIHub.UnloadLast.</summary>
public interface IGameScreen {
    ScreenType screenType { get; }
    void Load(int stateCode, Action onClose);
}

public interface IDestructible {
    void SelfDestruct();
}

/// <summary>Anything the player's attack can hit.</summary>
public interface IHitable {
    GameObject GetGO();
    int GetScore();
    int GetBounty();
    float MaxHitDistance();
    void TakeAttackHit(Dir dir, IAttacker attacker);
    float xPosition { get; }
}

/// <summary>Marks whoever attacks (the player).</summary>
public interface IAttacker {
}
