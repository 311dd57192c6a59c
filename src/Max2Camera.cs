/*
 * Makes this camera the only active one while it is enabled: OnEnable saves the ambient light and
 * disables every other enabled camera, and OnDisable re-enables them, restores the ambient light
 * if needed and calls the static callback. While it is enabled it renders only layer 28, can force
 * the ambient light every frame, and looks at a child of its parent named after itself plus
 * ".Target". It destroys its parent once the parent's "Take 001" animation is disabled or passes
 * 3.5 seconds.
 */
using UnityEngine;

public class Max2Camera : MonoBehaviour 
{
	static Max2Camera.CallbackType	m_callback	= null;
	public	static  Max2Camera.CallbackType	callback
	{
		set {m_callback = value;}
	}

	public delegate void    CallbackType();

	Camera[] 	oldCameras;
	Color 		oldColor;
	Transform 	m_target;
	public 	Color 		m_ambientLigth	   	 = Color.white;
	public 	bool 		m_changeAmbientLigth = false;
	
	/// <summary>
	/// True from OnEnable until the end of OnDisable.
	/// </summary>
	public	static	bool 		m_active		= false;

	//-------------------------------------------------------------------
	void Start()
	{
	// Evita a la camara en gris
		if ( camera == null)
			gameObject.AddComponent("Camera");
		
		camera.fieldOfView = 45.0f;
		camera.nearClipPlane = 0.001f;
		camera.backgroundColor = Color.black;
		camera.cullingMask = 1 << 28;
	// Busca objetivo
		m_target 				= transform.parent.Find(name+".Target");
	}
	
	//-------------------------------------------------------------------
	void OnEnable()
	{
		oldColor = RenderSettings.ambientLight;
		
		// The disabled cameras are kept in a five-slot array so that OnDisable can re-enable
		// exactly those cameras.
		oldCameras 		= new Camera[5];
		var n = 0;
		foreach (var cam in Camera.allCameras)
		{
			if (cam != camera && cam.enabled)
			{
	            oldCameras[n++] = cam;
				
				cam.enabled = false;
			}
		}
		
		m_active = true;
		enabled = true;
	}
	
	//-------------------------------------------------------------------
	void OnDisable()
	{
		enabled = false;	
		foreach(var cam in oldCameras)
			if (cam != null)
				cam.enabled = true;

		// The ambient light is put back only when this camera was overriding it in Update.
		if (m_changeAmbientLigth)		
			RenderSettings.ambientLight = oldColor;

		if (null != m_callback)
			m_callback();

		m_active = false;
	}
	
	//-------------------------------------------------------------------
	void Update()
	{
		if (m_changeAmbientLigth)		
			RenderSettings.ambientLight	= m_ambientLigth;
	}
	
	//-------------------------------------------------------------------
	void LateUpdate()
	{
		if (transform.parent != null && transform.parent.animation != null)
		{
			if (transform.parent.animation["Take 001"].enabled == false || transform.parent.animation["Take 001"].time > 3.5f)
				Destroy(transform.parent.gameObject);
		}						
			
		if (m_target != null)
			camera.transform.LookAt( m_target );  
	}
	
	//-------------------------------------------------------------------
}
