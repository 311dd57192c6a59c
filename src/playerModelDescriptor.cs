/*
 * Builds a lazily loaded table of player model definitions keyed by id from the jugador elements
 * of the "Tienda" XML asset in the "BBDD" pack. Each element yields upper-case names, fifteen
 * rating values in a fixed order, and price and level data, all read through the shared current
 * node in xmlTools.
 */
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;

public struct playerModelDescriptor {
    public int id;

    public string nick;
    public string name;
    public string surname;
    public int school;
    public int state;
    public int position;
    
    /// <summary>
    /// Always 15 entries, filled in the order of the labels array in loadDescriptors, so values[0]
    /// is t2 and values[4] is driblin.
    /// </summary>
    public int[] values;

    public int bitoons;
    public int duddies;
    public int level;
    public int initLevel;

    public string model;

    private static Dictionary<int, playerModelDescriptor> m_descriptors;
    public static void loadDescriptors() {
        float timemark = Time.realtimeSinceStartup;

        m_descriptors = new Dictionary<int, playerModelDescriptor>();
        TextAsset data = (TextAsset)StreamingDaemon.getPackFile("BBDD").Load("Tienda", typeof(TextAsset));

        XmlDocument _dc = new XmlDocument();

        string cleanText = System.Text.Encoding.UTF8.GetString(data.bytes, 0, data.bytes.Length).Trim();
        _dc.LoadXml(cleanText);

        XmlNodeList nodes = _dc.GetElementsByTagName("jugador");
       
        foreach (XmlNode node in nodes)
        {
            try
            {
                xmlTools.currentNode = node;
                
                playerModelDescriptor desc = new playerModelDescriptor();
                desc.id = xmlTools.Int("id");
                // A missing attribute reads as an empty string, which ToUpper returns unchanged,
                // so the names are never null.
                desc.nick = xmlTools.String("alias").ToUpper();
                desc.name = xmlTools.String("nombre_real").ToUpper();
                desc.surname = xmlTools.String("apellido_real").ToUpper();
                desc.school = xmlTools.Int("escuela_id");
                desc.state = xmlTools.Int("estado");
                // Only posicion1 is read.
                desc.position = xmlTools.Int("posicion1");
                desc.values = new int[15];
                string[] labels = new string[15]{"t2","t3","t1","agresividad","driblin","pase","rebote_ataque","rebote_defensa","robo","tapon","defensa","resistencia","velocidad","sprint","teamwork"};
                
                // A missing rating attribute reads as 0 rather than failing the element.
                for(int i=0;i<15;i++)
                    desc.values[i] = xmlTools.Int(labels[i]);
                
                desc.bitoons = (int)xmlTools.Float("precio");
                desc.duddies = xmlTools.Int("puntos");
                desc.level = xmlTools.Int("nivel");
                desc.initLevel = xmlTools.Int("nivel_ini");
                desc.model = xmlTools.String("nombre_interno");

                // If any Int parse fails or the id is already present, the whole element is logged
                // and skipped, not stored partly filled.
                m_descriptors.Add(desc.id, desc);
            }
            catch (Exception e)
            {
                MyDebug.LogError("Error al leer el fichero de cartas " + e);
            }
        }
    }

    public static Dictionary<int, playerModelDescriptor> descriptors {
        get {
            if (m_descriptors == null) {
                loadDescriptors();
            }
            return m_descriptors;
        }
    }

    public static playerModelDescriptor? getByID(int _id) {
        if (descriptors.ContainsKey(_id)) {
            return (playerModelDescriptor?)descriptors[_id];
        }
        else {
            return null;
        }
    }
}
