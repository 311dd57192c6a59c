/*
 * Declares compile-time float constants in a static class that other code reads by name, so their
 * values are copied into each caller at compile time.
 */
using UnityEngine;

public static class CONSTANTS
{
	public const float BACK_LINE = 16.105f;
	public const float SEMICIRCLE_BEGIN = 10.865f;
	public const float SIDE_LINE = 8.888f;
	public const float THREE_SIDE_LINE = 7.23f;
	public const float BASKET_DISTANCE = 14.908f;
	public const float THREE_SEMICIRCLE = 8.2f;
	public const float LONG_PASS = 10.8f;
	
	/// <summary>
	/// The two-point zone bounds rise in order: 2.7, 6.42, 8.1.
	/// </summary>
	public const float TWO_POINT_SHOT_ZONE1 = 2.7f;
	public const float TWO_POINT_SHOT_ZONE2 = 6.42f;
	public const float TWO_POINT_SHOT_ZONE3 = 8.1f;

	/// <summary>
	/// The three-point zone bounds also rise: 0.5, 2.0, 4.0, 6.0.
	/// </summary>
	public const float THREE_POINT_SHOT_ZONE1 = 0.5f;
	public const float THREE_POINT_SHOT_ZONE2 = 2.0f;
	public const float THREE_POINT_SHOT_ZONE3 = 4.0f;
	public const float THREE_POINT_SHOT_ZONE4 = 6.0f;
		
}
