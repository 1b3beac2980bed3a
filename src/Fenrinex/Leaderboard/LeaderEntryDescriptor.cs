/*
 * Records colour and sprite changes on a leaderboard row's graphics so they can be applied
 * together and later undone. Each property object keeps the value to apply, the bound graphic, and
 * the value the graphic had when the object was built. Change(false) applies the new value and
 * Change(true) restores the captured one. LeaderEntryDescriptor groups arrays of both kinds and
 * runs them in one call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenrinex.Leaderboard
{
public class LeaderEntryPropertyColor
{
    public Color prop { get; private set; }
    public Color originalProp { get; private set; }
    public MaskableGraphic boundGraphics { get; private set; }
    public bool willApply { get; private set; }
    /// <summary>
    /// Leaves no graphic bound. Change needs a bound graphic, so only objects built with the
    /// two-argument constructor can be changed.
    /// </summary>
    public LeaderEntryPropertyColor()
    {

        willApply = false;
        boundGraphics = null;
    }
    public LeaderEntryPropertyColor(Color prop, MaskableGraphic graphic)
    {
        this.prop = prop;
        this.boundGraphics = graphic;
        // The original colour is read here, so build the property before altering the graphic, or
        // a reset will restore the altered colour.
        originalProp = graphic.color;
        willApply = true;
    }
    public void Change(bool isReset)
    {
        boundGraphics.color = isReset ? originalProp : prop;
    }
}

public class LeaderEntryPropertySprite
{
    public Sprite prop { get; private set; }
    public Sprite originalProp { get; private set; }
    public MaskableGraphic boundGraphics { get; private set; }
    public bool willApply { get; private set; }
    public LeaderEntryPropertySprite()
    {
        prop = null;
        willApply = false;
        boundGraphics = null;
    }
    public LeaderEntryPropertySprite(Sprite prop, MaskableGraphic graphic)
    {
        this.prop = prop;
        this.boundGraphics = graphic;
        // The graphic must be an Image; any other MaskableGraphic makes this cast throw.
        originalProp = ((Image)graphic).sprite;
        willApply = true;
    }
    public void Change(bool isReset)
    {
        ((Image)boundGraphics).sprite = isReset ? originalProp : prop;
    }
}

public class LeaderEntryDescriptor
{
    public LeaderEntryPropertyColor[] colorProps = null;
    public LeaderEntryPropertySprite[] spriteProps = null;
    public LeaderEntryDescriptor(LeaderEntryPropertyColor[] colorProps, LeaderEntryPropertySprite[] spriteProps)
    {
        this.colorProps = colorProps;
        this.spriteProps = spriteProps;
    }
    /// <summary>
    /// Either array may be null and is then skipped. Colours are changed before sprites.
    /// </summary>
    public void Change(bool isReset)
    {
        if (colorProps != null)
        {
            for (int i = 0; i < colorProps.Length; i++)
            {
                colorProps[i].Change(isReset);
            }
        }
        if (spriteProps != null)
        {
            for (int i = 0; i < spriteProps.Length; i++)
            {
                spriteProps[i].Change(isReset);
            }
        }
    }
}
}
