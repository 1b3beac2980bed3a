using TelnoDex;
using UnityEngine;

public class FlyInOutSideScript : FlyInOutScript {

  public override void OnInit () {
    base.OnInit ();
    // Moves the hidden position sideways along x, using the Y distance value as the offset.
    disabledPos = rectT.anchoredPosition + new Vector2 (disabledDistanceY, 0);
  }
}
