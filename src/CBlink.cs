/*
 * Blinks by moving the body's first shared material to a fixed texture offset and then restoring
 * the saved offset. Intervals are random between one and two times each setting. Because the
 * material is shared, every renderer using it blinks too.
 */
using UnityEngine;

public class CBlink : MonoBehaviour {
	
	public float m_timeToBlink = 1.5f;
	public float m_blinkTime = 0.125f;
	
	float m_blink;
	bool m_blinking = false;
	Vector2 m_beforeBlink;
	
	Material m_eyeMaterial;
	
	void Awake( ) {
		m_eyeMaterial = transform.Find("body").renderer.sharedMaterials[ 0 ];
	}
	
	void Update( ) {
		// m_blink starts at zero, so the first Update begins a blink at once.
		m_blink -= Time.deltaTime;
		if( m_blink <= 0 ) {
			if( !m_blinking ) {
				m_blinking = true;
				m_beforeBlink = m_eyeMaterial.mainTextureOffset;
				m_eyeMaterial.mainTextureOffset = new Vector2( 0.253f, 0 );
				m_blink = Random.Range( m_blinkTime, m_blinkTime * 2 );
			} else {
				m_blinking = false;
				m_eyeMaterial.mainTextureOffset = m_beforeBlink;
				m_blink = Random.Range( m_timeToBlink, m_timeToBlink*2 );
			}
		}
	}
	
	/// <summary>
	/// While the eyes are open this zeroes the offset now; mid-blink it zeroes the saved offset, so
	/// the blink ends on zero.
	/// </summary>
	public void Reset( ) {
		if( !m_blinking ) {
			m_eyeMaterial.mainTextureOffset = new Vector2( 0, 0 );
		} else {
			m_beforeBlink = new Vector2( 0, 0 );
		}
	}
}
