using UnityEngine;
using UnityEngine.UI;

/// <summary>Fades the alpha of its object's graphic between 0 and the alpha the scene gave it.</summary>
public class FadeInOutScript : TransitionInOutScript {
    Graphic graphic;
    float fullAlpha;

    public override void OnInit() {
        graphic = GetComponent<Graphic>();
        if (graphic != null) { fullAlpha = graphic.color.a; }
    }

    protected override void Apply(float shown) {
        if (graphic == null) { return; }
        var c = graphic.color;
        c.a = fullAlpha * shown;
        graphic.color = c;
    }
}
