/*
 * Sprite whose onFrame0 only hides it.
 */
using UnityEngine;

public class miPlantillaGC : newSprite{

  public void onFrame0() {
    visible = false;
  }
}
