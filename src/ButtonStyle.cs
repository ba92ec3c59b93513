/*
 * Holds two Transform references that a Command carries as its visual style.
 */
using UnityEngine;
using Engine;

public class ButtonStyle {
 
  public Transform S;
  public Transform B;
  
  public ButtonStyle() {}
}
