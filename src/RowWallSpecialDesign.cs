/*
 * Holds a row wall's bottom-stand flag and a randomly chosen design type.
 */
using UnityEngine;

public class RowWallSpecialDesign
{
    public RowWallSpecialDesign(bool enableBottomStand)
    {
        this.enableBottomStand = enableBottomStand;
        // Integer Random.Range excludes its maximum, giving values 0 to 3.
        type = (RowWallSpecialDesignType)Random.Range(0, 4);
    }
    public RowWallSpecialDesignType type;
    public bool enableBottomStand;
}
