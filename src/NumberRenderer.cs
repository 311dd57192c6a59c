using UnityEngine;

/// <summary>
/// Draws shirt numbers into the current render target with the engine's drawing calls, one texture
/// per digit ("Number0" to "Number9" in the Equipations pack), tinted by the given material.
/// </summary>
public class NumberRenderer
{
	static NumberRenderer m_instance;
	public static NumberRenderer instance
	{
		get
		{
			if (m_instance == null)
				m_instance = new NumberRenderer();
			return m_instance;
		}
	}

	/// <summary>
	/// Digits go left to right from _x, _space pixels apart, or centred on _x; _y is their top.
	/// </summary>
	public void drawNumber(string _number, int _x, int _y, int _space, float _scale, bool _center, Material _material)
	{
		AssetBundle bundle = StreamingDaemon.getPackFile("Equipations");
		Texture[] digits = new Texture[_number.Length];
		float width = 0;
		for (int i = 0; i < digits.Length; i++)
		{
			digits[i] = bundle.Load("Number" + _number[i], typeof(Texture2D)) as Texture2D;
			width += digits[i].width * _scale + (i > 0 ? _space : 0);
		}
		float x = _center ? _x - width / 2 : _x;
		foreach (Texture t in digits)
		{
			Graphics.DrawTexture(new Rect(x, _y, t.width * _scale, t.height * _scale), t, _material);
			x += t.width * _scale + _space;
		}
	}
}
