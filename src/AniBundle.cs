/*
 * Holds animation descriptors as a Unity asset and, once enabled, indexes them by name so get can
 * look one up. get logs a message and returns null for unknown names.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AniBundle : ScriptableObject 
{
	[SerializeField] public AnimationDescriptor[]	m_descriptors	= new AnimationDescriptor[0];
	Dictionary<string,AnimationDescriptor>	m_dictionary;
	//-------------------------------------------------------------------
	public void		addDescriptor( AnimationDescriptor _value )
	{
		// Copies the array into one that is one longer and puts the new descriptor last. get only
		// sees descriptors that were present when OnEnable built the dictionary.
		AnimationDescriptor[] descs = new AnimationDescriptor[ m_descriptors.Length+1 ];
		m_descriptors.CopyTo( descs, 0 );
		m_descriptors		= descs;
		m_descriptors[ m_descriptors.Length-1 ]	= _value;
	}
	//-------------------------------------------------------------------
	void OnEnable()
	{
		if( m_dictionary == null )
		{
			m_dictionary = new Dictionary<string,AnimationDescriptor>();
			foreach( AnimationDescriptor desc in m_descriptors )
			{
				// Dictionary.Add throws on a repeated key, so descriptor names must be unique.
				m_dictionary.Add( desc.name, desc );
			}
		}
	}
	//-------------------------------------------------------------------
	public AnimationDescriptor	get( string _name )
	{
		if( m_dictionary.ContainsKey( _name ) ) 
			return m_dictionary[_name];
		else	MyDebug.Log( "No se encuentra la descripcion para la animacionn "+_name );
		return null;
	}
}
