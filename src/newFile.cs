/*
 * Loads a GUI pack as an asset bundle through WWW and, once it arrives, builds the pack's main
 * sprite under a parent. The caller polls Update in two stages. One call takes the finished
 * download, and a later call deserializes the bundle's main TextAsset into fileDef and
 * instantiates the base sprite definition. getByID and getByName search fileDef, so they need a
 * finished load.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class newFile {

	private static newFile m_current; 
		
	public newFileDef fileDef;
	
	private AssetBundle m_assetBundle;
	
	private bool m_unload;
	
	private WWW m_www;

	private newSprite m_parent;

	private newSprite m_main;

	private string m_packName;

	private newCharacter.mouseEvent m_event;
	
	public delegate void newFileEvent (newSprite _this, newCharacter.mouseEvent _that);
	
	public newFile () {}
	
	public newFile (string _packName, newSprite _parent, newCharacter.mouseEvent _event) {	
		
		string _path = Application.dataPath + "/Data/Gui/";
		m_event = _event;
		m_packName = _packName;
		// A null parent attaches the pack to newRoot.root.
		m_parent =  _parent == null ? newRoot.root : _parent;
		
		if (Application.isEditor || Application.platform <= RuntimePlatform.WindowsPlayer)
			_path = "file:///" + Application.dataPath + "/Data/Gui/";
		
		m_www = new WWW(_path + m_packName + ".pack");			
	}
	
	public static newFile current { get { return m_current; } set { m_current = value; } }
	
	public AssetBundle assetBundle { get { return m_assetBundle; } }
	
	public bool unload { get { return m_unload; } set { m_unload = value; } }
	
	public newSprite main { get { return m_main; } }

	public string packName { get { return m_packName; } }
	
	public bool Update () {		
		
		// Returns false once the main sprite exists and true while loading; after a download error
		// the bundle stays null and every call returns true.
		if (m_main != null) return false;
		
		if (m_assetBundle == null) {

			if (m_www.isDone && string.IsNullOrEmpty(m_www.error)) {

				m_assetBundle = m_www.assetBundle;							
				if (m_assetBundle != null) Utils.addReference(m_assetBundle.GetHashCode(), m_packName);
			}
		}
		else {
			
			// current refers to this file while its definitions are instantiated.
			current = this;
			if (m_main == null) {
				
				fileDef = new newFileDef();
				fileDef.deserialize( (m_assetBundle.mainAsset as TextAsset).bytes );
				
				newSpriteDef _spriteDef = fileDef.baseSpriteDef;
				// The pack name plus GC is the key getByName matches, so a pack named menu is
				// marked menuGC.
				_spriteDef.customType = m_packName + "GC";
				m_main = _spriteDef.Instantiate(m_parent, null) as newSprite;
				m_main.name = m_packName;	
				m_parent.addChild(m_main);
				
				if (m_event != null) m_event(m_main);
				
				m_main.doFrame();
			}
		}
		
		return true;
	}
	
	public newCharacterDef getByID(int _id) {
		
		foreach (newCharacterDef _def in fileDef.characters) {
			
			if (_def.id == _id) return _def;
		}
		
		return null;
	}
	
	public newCharacterDef getByName(string _name) {
		
		foreach (newCharacterDef _def in fileDef.characters) {
			
			if (_def is newSpriteDef && (_def as newSpriteDef).customType == _name + "GC") return _def;
		}
		
		return null;
	}

	public newFile unloadFile() {

		if (m_main != null) m_main.remove();

		// Unload(true) also unloads the objects already loaded from the bundle.
		m_assetBundle.Unload(true);		
		m_assetBundle = null;

		return this;
	}
}
