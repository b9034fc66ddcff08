// Stand-in for the SuperOutline UI effect: it holds its settings; the drawing is the renderer's.
using UnityEngine;

public class SuperOutline : MonoBehaviour {
  public Vector2 effectDistance;
  public int count;
  public bool useGraphicAlpha;
  public Color effectColor;
}
