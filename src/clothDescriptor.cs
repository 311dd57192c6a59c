/*
 * Builds a lazily loaded table of clothing definitions keyed by id from the "Ropa" XML asset in
 * the "BBDD" pack, reading each ropa element through the shared current node in xmlTools. Every
 * entry carries four stat modifiers read from numbered attributes.
 */
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;

public struct clothDescriptor {
    /// <summary>
    /// Reads its three values from xmlTools.currentNode, so it must be constructed only after that
    /// node is set; the index picks attributes such as prop2, valor2 and modif2, and any that is
    /// missing reads as 0.
    /// </summary>
    public struct Modifier {
        public int property;
        public int value;
        public int modifier;

        public Modifier(int _index) {
            property = xmlTools.Int("prop" + _index);
            value = xmlTools.Int("valor" + _index);
            modifier = xmlTools.Int("modif" + _index);
        }
    }

    public int id;
    public int mar_id;
    public int type;
    public int collection;
    public int state;
    public int model;
    public int texture;
    public int bitoons;
    public int duddies;
    public int level;
    public int usos;
    public Modifier[] modifiers;

    private static Dictionary<int, clothDescriptor> m_descriptors;
    public static void loadDescriptors() {
        float timemark = Time.realtimeSinceStartup;

        // The table is assigned before reading, so a failed load or parse leaves an empty table
        // that descriptors will not reload.
        m_descriptors = new Dictionary<int, clothDescriptor>();
        TextAsset data = (TextAsset)StreamingDaemon.getPackFile("BBDD").Load("Ropa", typeof(TextAsset));

        XmlDocument _dc = new XmlDocument();

        string cleanText = System.Text.Encoding.UTF8.GetString(data.bytes, 0, data.bytes.Length).Trim();
        _dc.LoadXml(cleanText);

        XmlNodeList nodes = _dc.GetElementsByTagName("ropa");
       
        foreach (XmlNode node in nodes)
        {
            try
            {
                xmlTools.currentNode = node;

                clothDescriptor desc = new clothDescriptor();
                desc.id = xmlTools.Int("id");
                desc.mar_id = xmlTools.Int("mar_id");
                // cat_id is stored minus 2000, so 2003 becomes 3.
                desc.type = xmlTools.Int("cat_id") - 2000;
                desc.collection = xmlTools.Int("coleccion_id");
                desc.state = xmlTools.Int("estado");
                desc.model = xmlTools.Int("modelo");
                desc.texture = xmlTools.Int("textura");
                desc.bitoons = (int)xmlTools.Float("precio");
                desc.duddies = xmlTools.Int("puntos");
                desc.level = xmlTools.Int("nivel");
                desc.usos = xmlTools.Int("usos");
                // Always four slots; i + 1 makes the attribute suffixes run from 1 to 4, not from
                // 0 to 3.
                desc.modifiers = new Modifier[4];
                for (int i = 0; i < 4; ++i)
                    desc.modifiers[i] = new Modifier(i + 1);

                // An element whose id is already present makes Add throw; it is logged and
                // skipped.
                m_descriptors.Add(desc.id, desc);
            }
            catch (Exception e)
            {
                MyDebug.LogError("Error al leer el fichero de cartas " + e);
            }
        }
    }

    public static Dictionary<int, clothDescriptor> descriptors {
        get {
            if (m_descriptors == null) {
                loadDescriptors();
            }
            return m_descriptors;
        }
    }

    public static clothDescriptor? getByID(int _id) {
        if (descriptors.ContainsKey(_id)) {
            return (clothDescriptor?)descriptors[_id];
        }
        else {
            return null;
        }
    }
}
