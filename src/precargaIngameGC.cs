/*
 * Controls the preload/in-game host screen: it hides the mouse cursor after five seconds without
 * mouse movement and, in online or PvE mode, sends keyboard focus to the chat when Return is
 * pressed. It also publishes the container child that preloadGC loads the in-game movie into.
 */
using UnityEngine;

public class precargaIngameGC : newSprite {
    private static precargaIngameGC m_instance = null;
    private static newCharacter m_container;
    private inGameChatGC m_chat = null;
    private Vector3 m_lastPosition;
    private float m_timeOut;

    public static precargaIngameGC instance {
        get {
            return m_instance;
        }
    }

    void Awake() {
        m_instance = this;
    }

    public override void OnDestroy () {
        m_instance = null;
    
        base.OnDestroy ();
    }
    
	public static newCharacter container{
		get{
			return m_container;
		}
	}	

	public void onFrame0(){
		m_container = getChildByName( "mcContenedor" );
        m_chat = getChildByName("chat") as inGameChatGC;
	}
	
    void Update() {
        if (Input.mousePosition != m_lastPosition) {
            Screen.showCursor = true;
            m_timeOut = Time.realtimeSinceStartup;
        } else {
            // m_timeOut is reset each frame the mouse moves, so the cursor only hides after five
            // real-time seconds of stillness.
            if (Time.realtimeSinceStartup - m_timeOut > 5.0f) {
                Screen.showCursor = false;
            }
        }
        m_lastPosition = Input.mousePosition;


        
        if( Stats.gameMode == Mode.online || Stats.gameMode == Mode.pve ) {
            if (Input.GetKeyDown( KeyCode.Return )) {
                m_chat.getFocus();
            }
        }
    }
}
