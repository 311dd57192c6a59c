/*
 * Drop-shadow data, an offset dx, dy and a color, read by newPlaceDef and passed to Instantiate.
 */
using UnityEngine;

public class newShadow {
	public float dx;
	public float dy;
	public Color color;
}
