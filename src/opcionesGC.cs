using UnityEngine;

/// <summary>
/// Options window: volumes, quality, resolution, full screen, language and keys are kept here until
/// accepted, then stored with Stats.saveStats, which Stats.readStats reads back at the next start.
/// Parental control (chat and its password) opens over it.
/// </summary>
public class opcionesGC : newSprite
{
	private delegate void change(int _step);

	private static readonly int[,] resolutions = { { 1024, 768 }, { 1280, 720 }, { 1280, 800 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 } };
	private static readonly string[] cultures = { "en-US", "es-ES" };

	// Volumes in tenths, quality is a QualityLevel, the others index the tables above.
	private int m_sfx, m_msx, m_quality, m_resolution, m_culture;
	private CInput.KeyDescriptor[] m_keys = new CInput.KeyDescriptor[(int)CInput.key.end];
	// The key waiting for a press, or -1.
	private int m_waitKey = -1;

	public void onFrame0()
	{
		m_sfx = Mathf.RoundToInt(Stats.sfxVolumen * 10);
		m_msx = Mathf.RoundToInt(Stats.msxVolumen * 10);
		m_quality = Stats.gfxQuality;
		m_resolution = 0;
		for (int i = 0; i < resolutions.GetLength(0); i++)
			if (resolutions[i, 0] == Stats.gfxWidth && resolutions[i, 1] == Stats.gfxHeight)
				m_resolution = i;
		// -1 keeps a culture that is not in the list.
		m_culture = System.Array.IndexOf(cultures, Stats.culture);

		// An empty roll-over handler on the veil keeps the screen beneath from being clicked.
		getChildByName("mcVelo").onRollOver = delegate(newCharacter _this) {};

		selector("mcSonido", delegate(int _step) { m_sfx = Mathf.Clamp(m_sfx + _step, 0, 10); });
		selector("mcMusica", delegate(int _step) { m_msx = Mathf.Clamp(m_msx + _step, 0, 10); });
		selector("mcCalidad", delegate(int _step) { m_quality = Mathf.Clamp(m_quality + _step, 0, (int)QualityLevel.Fantastic); });
		selector("mcResolucion", delegate(int _step) { m_resolution = (m_resolution + _step + resolutions.GetLength(0)) % resolutions.GetLength(0); });
		selector("mcIdioma", delegate(int _step) { m_culture = (m_culture + _step + cultures.Length) % cultures.Length; });

		getChildByName("botPantallaCompleta").userValue = Stats.gfxFullScreen;

		for (int i = 0; i < m_keys.Length; i++)
		{
			int _key = i;
			getChildByName("mcTecla" + i + ".botTecla").onRelease = delegate(newCharacter _this)
			{
				m_waitKey = _key;
				refresh();
			};
		}

		getChildByName("botControlParental").onRelease = delegate(newCharacter _this)
		{
			getChildByName("mcControlParental").visible = true;
		};

		getChildByName("botAceptar").onRelease = delegate(newCharacter _this)
		{
			string _culture = m_culture == -1 ? Stats.culture : cultures[m_culture];
			bool _changeCulture = _culture != Stats.culture;

			Stats.sfxVolumen = m_sfx / 10f;
			Stats.msxVolumen = m_msx / 10f;
			Stats.gfxQuality = m_quality;
			Stats.gfxWidth = resolutions[m_resolution, 0];
			Stats.gfxHeight = resolutions[m_resolution, 1];
			Stats.gfxFullScreen = (bool)getChildByName("botPantallaCompleta").userValue;
			Stats.culture = _culture;
			for (int i = 0; i < m_keys.Length; i++)
				if (m_keys[i] != null)
					CInput.setKey((CInput.key)i, m_keys[i]);
			Stats.saveStats();

			QualitySettings.currentLevel = (QualityLevel)Stats.gfxQuality;
			Screen.SetResolution(Stats.gfxWidth, Stats.gfxHeight, Stats.gfxFullScreen);

			unloadMovie();
			// Every screen is built again in the new language.
			if (_changeCulture)
				mainGC.resetGame(false);
		};

		newCharacter.mouseEvent _close = delegate(newCharacter _this)
		{
			unloadMovie();
		};
		getChildByName("botCancelar").onRelease = _close;
		getChildByName("botCerrar").onRelease = _close;

		refresh();
	}

	/// <summary>
	/// Takes the key pressed after a key button was clicked; newRoot keeps the last key down.
	/// </summary>
	public void Update()
	{
		if (m_waitKey != -1 && newRoot.m_lastKeyEvent != null)
		{
			KeyCode _code = newRoot.m_lastKeyEvent.keyCode;
			m_keys[m_waitKey] = new CInput.KeyDescriptor(_code, _code.ToString());
			m_waitKey = -1;
			refresh();
		}
	}

	private void selector(string _name, change _onChange)
	{
		getChildByName(_name + ".botMenos").onRelease = delegate(newCharacter _this)
		{
			_onChange(-1);
			refresh();
		};
		getChildByName(_name + ".botMas").onRelease = delegate(newCharacter _this)
		{
			_onChange(1);
			refresh();
		};
	}

	private void refresh()
	{
		getChildByName("mcSonido.txtValor").text = (m_sfx * 10) + "%";
		getChildByName("mcMusica.txtValor").text = (m_msx * 10) + "%";
		getChildByName("mcCalidad.txtValor").text = ((QualityLevel)m_quality).ToString();
		getChildByName("mcResolucion.txtValor").text = resolutions[m_resolution, 0] + "x" + resolutions[m_resolution, 1];
		getChildByName("mcIdioma.txtValor").text = m_culture == -1 ? Stats.culture : cultures[m_culture];
		for (int i = 0; i < m_keys.Length; i++)
		{
			string _text = m_keys[i] != null ? m_keys[i].description : CInput.GetKeyDescription((CInput.key)i);
			getChildByName("mcTecla" + i + ".txtTecla").text = (i == m_waitKey) ? "?" : _text.ToUpper();
		}
	}
}
