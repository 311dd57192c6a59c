/*
 * Renders a large text line, a smaller second line and a logo image into a 512×512 texture and a
 * 64×64 thumbnail, using a hidden orthographic camera that sees only layer 29. createNew builds
 * the single instance on demand, applies the caller's LogoMod settings to two TextMesh children
 * and activates the object. The camera then renders once: OnPostRender layers the outlines, logo
 * and text in an offscreen texture, copies the result into target and icon, and sets m_finish so
 * that Update deactivates everything again. The collision checks test points against the latest
 * text bounds and logo rectangle, so they need the instance to exist first.
 */
using UnityEngine;

public class LogoRenderer : MonoBehaviour 
{
	const float	m_sizex				= 512;
	const float	m_sizey				= 512;
	/// <summary>
	/// Set after setup and at the end of each render; while it is true, Update keeps the camera and
	/// both text objects inactive, and _createNew clears it so the camera can render again.
	/// </summary>
	bool		m_finish			= false;
	RenderTexture	m_renderTexture	= null;
	TextMesh		m_textMesh		= null;
	TextMesh		m_textMeshLT	= null;
	/// <summary>
	/// World-space bounds of the large text mesh, captured in OnPostRender, so _checkTextCollision
	/// uses the state from the latest render.
	/// </summary>
	Bounds			m_textBounds;

	public Texture2D m_target		= null;
	public Texture2D m_icon			= null;
	public Texture2D m_logo			= null;

	callback	m_onPrepared		= null;
	static GameObject m_logoCam		= null;
	
	/// <summary>
	/// Single instance used by every static member; set in Awake, which AddComponent in createNew
	/// runs before returning.
	/// </summary>
	static LogoRenderer			m_this;
	
	public static Texture2D target
	{
		get { return m_this != null ? m_this.m_target : null; }
	}

	public static Texture2D icon
	{
		get { return m_this != null ? m_this.m_icon : null; }
	}
	
	/// <summary>
	/// Settings passed to createNew. m_id selects the font for the text settings or the logo
	/// texture for the logo settings, m_offset and m_scale place the item, and m_angle rotates the
	/// text about z. For the text, m_color1 tints the inner outline, m_color2 the large line and
	/// m_color3 the second line.
	/// </summary>
	public class LogoMod
	{
		public Color	m_color1;		
		public Color	m_color2;		
		public Color	m_color3;		
		public float	m_angle;		
		public int		m_id	= 1;	
		public Vector3	m_offset= Vector3.zero;
		public float	m_scale	= 1;
	}
	
	public delegate void callback 	();
    
	//-----------------------------------------------------------------
    void Awake()
	{
		m_this = this;
		
		if (gameObject.GetComponent<Camera>() == null)
			this.gameObject.AddComponent<Camera>();
		
		transform.position 	= new Vector3(255, 255, 1);
		transform.rotation 	= Quaternion.Euler(0, 180, 180);
		
		// Init material.				
		m_renderTexture 		= new RenderTexture(Mathf.FloorToInt(m_sizex), Mathf.FloorToInt(m_sizey), 0);
		m_renderTexture.format	= RenderTextureFormat.ARGB32;
		m_renderTexture.isPowerOfTwo = true; 
		m_renderTexture.Create();	
		
		// target has the render texture's size so ReadPixels can copy the whole frame; icon
		// receives the 64×64 downscaled copy.
		m_target			= new Texture2D(512, 512, TextureFormat.ARGB32, false);
		m_target.wrapMode	= TextureWrapMode.Clamp;
				
		m_icon 				= new Texture2D(64, 64, TextureFormat.ARGB32, false);
		m_icon.wrapMode	= TextureWrapMode.Clamp;
		
		// Init camera.
		camera.targetTexture		= m_renderTexture;
		camera.targetTexture.wrapMode	= TextureWrapMode.Clamp;
		
		camera.backgroundColor		= new Color(0, 0, 0, 0);
		camera.clearFlags			= CameraClearFlags.SolidColor;
		camera.targetTexture.hideFlags	= HideFlags.DontSave;
		
		// A half-height of 256 with a square aspect makes the view 512 world units across, one
		// unit per texel of the 512×512 render texture.
		camera.orthographicSize		= 256;
		camera.orthographic			= true;
		// Only layer 29 is drawn, and both text objects are placed on that layer below.
		camera.cullingMask			= (1 << 29);
		camera.ResetAspect();
						
		// Defaults only; _createNew replaces m_modText with the caller's object.
		m_modText.m_color1			= uintToColor(0x44524C);
		m_modText.m_color2			= uintToColor(0xffffff);
		m_modText.m_color3			= uintToColor(0x10BBA5);
	
		// Create test mesh.		
		var anotherGO 								= new GameObject("name");
		anotherGO.layer 							= 29;
		m_textMesh									= anotherGO.AddComponent<TextMesh>();
	 	anotherGO.AddComponent<MeshRenderer>();
		anotherGO.renderer.material					= new Material(Resources.Load("Shaders/frmFont") as Shader);//custom
		anotherGO.renderer.castShadows				= anotherGO.renderer.receiveShadows = false;
		anotherGO.transform.parent					= transform;     
		anotherGO.transform.localPosition   		= new Vector3(0, 0, 100);
		anotherGO.transform.localRotation			= Quaternion.Euler(0, 0, 0);
		
	    anotherGO 									= new GameObject("surname");
		anotherGO.layer 							= 29;
		m_textMeshLT								= anotherGO.AddComponent<TextMesh>();
	 	anotherGO.AddComponent<MeshRenderer>();
		anotherGO.renderer.material					= new Material(Resources.Load("Shaders/frmFont") as Shader);//custom
		anotherGO.renderer.castShadows				= anotherGO.renderer.receiveShadows = false;
		anotherGO.transform.parent					= transform;     
		anotherGO.transform.localPosition   		= new Vector3(0, 0, 99);
		anotherGO.transform.localRotation			= Quaternion.Euler(0, 0, 0);
		
		// Everything starts inactive; createNew activates it for a render.
		this.gameObject.active = m_textMeshLT.gameObject.active = m_textMesh.gameObject.active = false;

		m_finish	= true;
	}
	
	public static bool checkTextCollision(Vector3 _point)
	{
        return m_this._checkTextCollision(_point);
    }

    public bool _checkTextCollision(Vector3 _point)
	{
        // The y coordinate is negated before the comparison, and the test is strict, so a point
        // lying exactly on an edge returns false.
        _point.y = -_point.y;
		return (_point.x > m_textBounds.min.x && _point.x < m_textBounds.max.x &&
                _point.y > m_textBounds.min.y && _point.y < m_textBounds.max.y);
    }
		
	public static bool checkLogoCollision(Vector3 _point)
	{
        return m_this._checkLogoCollision(_point);
    }

    public bool _checkLogoCollision(Vector3 _point)
	{
        _point.y = -_point.y;
        // The point is shifted so that the logo's corner becomes the origin. For example, with
        // offset (256,256) and scale 1 the square spans 128 to 384; the point (200,-300) becomes
        // (72,172), which is inside 0..256, so the result is true.
        _point.x -= (m_modLogo.m_offset.x - (128 * m_modLogo.m_scale));
        _point.y -= (m_modLogo.m_offset.y - (128 * m_modLogo.m_scale));
        if (_point.x > 0 && _point.y > 0 && _point.x < (256 * m_modLogo.m_scale) && _point.y < (256 * m_modLogo.m_scale))
        {
            return true;
        }
		return false;
    }

	LogoMod	m_modLogo	= new LogoMod();
	LogoMod m_modText	= new LogoMod();
	int		m_idLogo	= -1;
	int		m_idFont	= -1;

	/// <summary>
	/// The LogoCam object and its component are made on the first call only, so the render texture
	/// and text meshes are built once and then reused.
	/// </summary>
	public static void createNew(string _name, string _name2, LogoMod _modLogo, LogoMod _modText)
	{
		if (m_this == null)
		{
			m_logoCam = new GameObject ("LogoCam");
			m_this = (LogoRenderer)m_logoCam.AddComponent("LogoRenderer");	
		}

		m_this._createNew(_name, _name2, _modLogo, _modText);
    }

    private void _createNew(string _name, string _name2, LogoMod _modLogo, LogoMod _modText)
	{
		m_modText = _modText;
		m_modLogo = _modLogo;
		
		// The font is reloaded only when m_id changes; m_id indexes both arrays below, so it must
		// be 0 to 3.
		if (m_idFont != m_modText.m_id)
		{
			string[] g_sName 	= {"AerojonesNF","Hamburger", "AldotheApache", "ExcelsiorSans"};
			float[]  g_sLine 	= {0.25f, 0.35f, 1, 1}; 

			m_textMesh.font 	= Resources.Load("Fonts/" + g_sName[m_modText.m_id], typeof(Font)) as Font;
			m_textMesh.fontSize = 120;
			m_textMesh.characterSize = 10;
			m_textMesh.anchor	= TextAnchor.UpperRight;
			// The custom material takes the font's atlas texture so that the glyphs render through
			// it.
			m_textMesh.renderer.material.mainTexture = m_textMesh.font.material.mainTexture;
			
			m_textMeshLT.font 	= m_textMesh.font;
			m_textMeshLT.fontSize = 38;
			m_textMeshLT.lineSpacing = g_sLine[m_modText.m_id];
			m_textMeshLT.characterSize = 10;
			m_textMeshLT.anchor	= TextAnchor.LowerRight;
			m_textMeshLT.renderer.material.mainTexture = m_textMesh.font.material.mainTexture;
		
			m_idFont = m_modText.m_id;
		}
		
		m_textMesh.renderer.material.color = _modText.m_color2;
		m_textMeshLT.renderer.material.color = _modText.m_color3;
		
		// Both meshes share position, rotation and scale; with the UpperRight and LowerRight
		// anchors, their right edges meet at that point, the large text extending down and the
		// second line up in local space.
		if (m_textMesh.text != _name2)
			m_textMesh.text = _name2;

		if (m_textMeshLT.text != _name)
			m_textMeshLT.text = _name;
		
		m_textMesh.transform.localRotation 	= Quaternion.Euler(0, 0, m_modText.m_angle);
		m_textMesh.transform.localPosition 	= m_modText.m_offset + new Vector3(-256, -256, 0);
		m_textMesh.transform.localScale		= new Vector3(m_modText.m_scale, m_modText.m_scale, m_modText.m_scale);

 		m_textMeshLT.transform.localRotation 	= Quaternion.Euler(0, 0, m_modText.m_angle);
		m_textMeshLT.transform.localPosition 	= m_modText.m_offset + new Vector3(-256, -256, 0);
		m_textMeshLT.transform.localScale			= new Vector3(m_modText.m_scale, m_modText.m_scale, m_modText.m_scale);
		
		// The logo is reloaded only when its id changes, by the name "logo" followed by the id.
		if (m_idLogo != m_modLogo.m_id)
		{
			m_idLogo = m_modLogo.m_id;
			m_logo  = StreamingDaemon.getPackFile("Logos").Load("logo"+m_idLogo, typeof(Texture2D)) as Texture2D;
		}

		// Activating the objects and clearing m_finish lets the camera render on the coming frame,
		// after which OnPostRender fills target and icon.
		this.gameObject.active = m_textMeshLT.gameObject.active = m_textMesh.gameObject.active = true;
		m_finish = false;
	}
	
	static Material	Outline1 = new Material(	
	"Shader \"Outline1\" {\r\n"+
	"	Properties {\r\n"+
	"		_Color (\"Blur Boost\", Color) = (1,1,1,1)\r\n"+
	"		_MainTex (\"\", any) = \"white\" {}\r\n"+
	"	}\r\n"+
	"	SubShader {\r\n"+
	"		Pass {\r\n"+
	"			ZTest Always Cull Off ZWrite Off Fog { Mode Off }\r\n"+
    "      Blend One OneMinusSrcAlpha\r\n"+
	"			SetTexture [_MainTex] {constantColor [_Color] combine constant, texture}\r\n"+
    "      SetTexture [_MainTex] {constantColor [_Color] combine constant, texture+ previous}\r\n"+
    "      SetTexture [_MainTex] {constantColor [_Color] combine constant, texture+ previous}\r\n"+
    "      SetTexture [_MainTex] {constantColor [_Color] combine constant, texture+ previous}\r\n"+
	"		}\r\n"+
	"	}\r\n"+
	"	Fallback off\r\n"+
	"}");
	
	static Material	Outline2 = new Material(	
	"Shader \"Outline2\" {\r\n"+
	"	Properties {\r\n"+
	"		_Color (\"Blur Boost\", Color) = (1,1,1,1)\r\n"+
	"		_MainTex (\"\", any) = \"white\" {}\r\n"+
	"	}\r\n"+
	"	SubShader {\r\n"+
	"		Pass {\r\n"+
	"			ZTest Always Cull Off ZWrite Off Fog { Mode Off }\r\n"+
    "      Blend SrcAlpha OneMinusSrcAlpha\r\n"+
	"			SetTexture [_MainTex] {constantColor [_Color] combine constant, texture}\r\n"+
    "      SetTexture [_MainTex] {constantColor [_Color] combine constant, texture+ previous}\r\n"+
    "      SetTexture [_MainTex] {constantColor [_Color] combine constant, texture+ previous}\r\n"+
    "      SetTexture [_MainTex] {constantColor [_Color] combine constant, texture+ previous}\r\n"+
	"		}\r\n"+
	"	}\r\n"+
	"	Fallback off\r\n"+
	"}");

	static Material	BlitMaterial = new Material(
	"Shader \"BlitCopy\" {\n" +
	"Properties { _MainTex (\"\", any) = \"\" {} }\n" +
	"	SubShader { Pass {\n" +
 	" 		ZTest Always Cull Off ZWrite Off Fog { Mode Off }\n" +
    "     Blend One OneMinusSrcAlpha\n" +
	"		SetTexture [_MainTex] { combine texture, texture}	}}\n" +
	"Fallback Off }");
	
	static Material	LogoMaterial = new Material(
	"Shader \"LogoMaterial\" {\n" +
	"Properties { _MainTex (\"\", any) = \"\" {} }\n" +
	"	SubShader { Pass {\n" +
 	" 		ZTest Always Cull Off ZWrite Off Fog { Mode Off }\n" +
    "     Blend SrcAlpha OneMinusSrcAlpha\n" +
	"		SetTexture [_MainTex] { combine texture, texture}	}}\n" +
	"Fallback Off }");

	void OnPostRender()
	{
	// Calculo el boundsBox del texto para calcular el collider.
		m_textBounds	= m_textMesh.renderer.bounds;
		RenderTexture tmpRT = RenderTexture.GetTemporary(m_renderTexture.width, m_renderTexture.height, 0);
		tmpRT.useMipMap = false;
		// tmpRT starts as a plain copy of the rendered text; each pass below accumulates into it
		// while reading the unchanged m_renderTexture.
		Graphics.Blit(m_renderTexture, tmpRT); 
		
		// Prepare texto y aplico effecto.
		Outline1.SetColor("_Color",	Color.white);

		// Wide white outline: h and v each take 0, 2, 4, 6 and 8, which gives 25 passes of four
		// taps at (±h, ±v), spreading the text up to 8 texels each way; the h=v=0 pass samples the
		// same point four times.
		for (int h = 0; h < 10; h += 2)
			for (int v = 0; v < 10; v += 2)
	            Graphics.BlitMultiTap(m_renderTexture, tmpRT, Outline1,
	           		new Vector2(-(h), -(v)),
	                new Vector2( h, -(v)),
	                new Vector2(-(h),  v),
	                new Vector2( h,  v));

	// Renderizo logo.
		if (m_logo != null)
		{   
			// The rectangle is centred on m_offset with side 256*m_scale; for example, offset
			// (256,256) with scale 0.5 gives a square from 192 to 320. It is drawn between the
			// white and the colored outline passes.
			Graphics.DrawTexture(new Rect(m_modLogo.m_offset.x - (128 * m_modLogo.m_scale), m_modLogo.m_offset.y - (128 * m_modLogo.m_scale), 256 * m_modLogo.m_scale, 256 * m_modLogo.m_scale), m_logo, LogoMaterial);
		}
			
	// Preparo effecto del texto.
		Outline2.SetColor("_Color", m_modText.m_color1);
		// Narrower outline in m_color1, with offsets 0, 2 and 4 for nine passes; Outline2 differs
		// from Outline1 only in its Blend line.
		for (int h = 0; h < 5; h += 2)
			for (int v = 0; v < 5; v += 2)
	            Graphics.BlitMultiTap(m_renderTexture, tmpRT, Outline2,
	           		new Vector2(-(h), -(v)),
	                new Vector2( h, -(v)),
	                new Vector2(-(h),  v),
	                new Vector2( h,  v));
					
		// The text itself is composited last, after both outlines and the logo.
		Graphics.Blit(m_renderTexture, tmpRT, BlitMaterial);
		            
		// Renderizo texto y logo en target.           
		Graphics.Blit(tmpRT, m_renderTexture);
		RenderTexture.ReleaseTemporary(tmpRT);
		
		target.ReadPixels(new Rect(0, 0, m_sizex, m_sizey), 0, 0, false);
        target.Apply();

		// The filter is switched to bilinear so that the 64×64 draw samples the large texture
		// smoothly; it is restored after the icon is read back from that same 64×64 rectangle.
		FilterMode fil = target.filterMode;
		target.filterMode = FilterMode.Bilinear;
		Graphics.DrawTexture (new Rect (0, 0, 64, 64), target, LogoMaterial);		

		icon.ReadPixels(new Rect(0, 0, 64, 64), 0, 0, false);
        icon.Apply();
		target.filterMode = fil;

		// Marks the render as done so the next Update deactivates the objects.
		m_finish	= true;
	}
	
	//-----------------------------------------------------------------	
	void Update ()
	{
		if (m_finish)
		{
			this.gameObject.active = m_textMeshLT.gameObject.active = m_textMesh.gameObject.active = false;
		}
	}
		
	//-----------------------------------------------------------------	

   Color uintToColor(uint _color) 
   {
        // Reads a 0xRRGGBB value with alpha 1; for example, 0xFF8000 gives red 1, green 128/255 ≈
        // 0.502 and blue 0.
        float blue = (float) ((_color >> 0) & 0xFF) / 255.0f;
        float green = (float) ((_color >> 8) & 0xFF) / 255.0f;
        float red = (float) ((_color >> 16) & 0xFF) / 255.0f;
        return new Color(red, green, blue);
    }
			
	//-----------------------------------------------------------------
}
