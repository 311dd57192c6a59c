/*
 * Plays one music track at a time and crossfades between tracks using two AudioSources that take
 * turns. playMusic switches the current role to the idle source, loads the numbered track into it
 * at volume 0 and keeps the old source as m_last. Update then moves the current source's volume
 * toward Stats.msxVolumen and fades m_last out, each by 0.25 per second. The object is created on
 * first access to instance.
 */
using UnityEngine;

public class MusicDaemon: MonoBehaviour 
{
	
// Singleton			
	static MusicDaemon m_this = null;						
	public static MusicDaemon instance					
	{                                               
    	get                                        
    	{                                              
	  		if (m_this == null) 
				m_this = new GameObject("MusicDaemon").AddComponent	<MusicDaemon>();
			return m_this;
		}                                                       					
	}                                                          			

	AudioSource	m_audio1					= null;
	AudioSource	m_audio2					= null;
	AudioSource	m_current					= null;
	AudioSource	m_last						= null;
	/// <summary>
	/// Id of the last requested track; -1 means none yet, so the first playMusic call always loads.
	/// </summary>
	int			m_currMusic					= -1;
	
	//-------------------------------------------------------------------
	void Awake()
	{
		m_audio1 						= gameObject.AddComponent<AudioSource>();
		m_audio2	 					= gameObject.AddComponent<AudioSource>();
		// A pan level of 0 makes each source play as 2D sound, so the listener's position does not
		// affect it.
		m_audio1.panLevel				= 0f;
		m_audio1.rolloffMode			= AudioRolloffMode.Linear;
		m_audio1.minDistance			= 1;
		m_audio1.maxDistance			= 10000;
	
		m_audio2.panLevel				= 0f;
		m_audio2.rolloffMode			= AudioRolloffMode.Linear;
		m_audio2.minDistance			= 1;
		m_audio2.maxDistance			= 10000;
		
		// Because m_current starts as m_audio2, the first track loads into m_audio1.
		m_current						= m_audio2;
	}
	
	//--------------------------------------------------------------------------
	public	void playMusic(int _id)
	{
		if (m_currMusic != _id)
		{
			m_last		= m_current;
			
			if (m_current == m_audio1)
				m_current = m_audio2;
			else
				m_current = m_audio1;	
				
			m_currMusic = _id;
			// Load.
			if (_id != 0)
			{
				MyDebug.Log("file://"+Application.dataPath+"/Data/Music/BDMU"+m_currMusic.ToString("00")+".ogg");
				m_current.clip	= new WWW("file://"+Application.dataPath+"/Data/Music/BDMU"+m_currMusic.ToString("00")+".ogg").audioClip;
				m_current.volume= 0;
			}
			else
			{
				m_current 		= null;
			}
		}
	}
	
	//--------------------------------------------------------------------------
	public	void	Stop()
	{
		// Cuts both sources at once; m_currMusic is kept, so a later playMusic call with the same
		// id does nothing.
		if (m_current != null)
		{
			m_current.Stop();
			m_current.clip	= null;
		}

		if (m_last != null)
		{
			m_last.Stop();
			m_last.clip		= null;
		}
	}
	
	//--------------------------------------------------------------------------
	void Update()
	{
		if (m_current != null && m_current.clip != null && m_current.clip.isReadyToPlay)
		{
			if (m_current.isPlaying == false)
			{
				m_current.Play();
			}
			
			if(m_current.volume < Stats.msxVolumen)
			{
				// At 0.25 per second, a fade from 0 up to a target of 1 takes four seconds; the
				// clamp keeps it from overshooting.
				m_current.volume += Time.deltaTime * 0.25f;
				if (m_current.volume > Stats.msxVolumen)
					m_current.volume = Stats.msxVolumen;
			}
			else if(m_current.volume > Stats.msxVolumen)
			{
				m_current.volume -= Time.deltaTime * 0.25f;
				if (m_current.volume < Stats.msxVolumen)
					m_current.volume = Stats.msxVolumen;
			}
		}
			
		if(m_last != null && m_last.clip != null && m_last.isPlaying && m_last.volume > 0)
		{
			m_last.volume -= Time.deltaTime * 0.25f;
			if(m_last.volume <= 0)
			{
				m_last.Stop();
				m_last.volume 	= 0;
				m_last.clip 	= null;
			}
		}
	}
	
	//-------------------------------------------------------------------
}
