/*
 * Builds a lazily loaded table of card definitions keyed by id from the "Cartas" XML asset in the
 * "BBDD" pack. Each carta element is read through xmlTools, whose shared current node is pointed
 * at the element before any of its fields are read.
 */
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;

public struct cardDescriptor {
    public int id;
    public int image;
    public int type;
    public int power;
    public int duration;
    public string resume;
    public int quarters;
    public int state;
    public int bitoons;
    public int duddies;
    public int level;

    private static Dictionary<int, cardDescriptor> m_descriptors;
    public static void loadDescriptors() {
        float timemark = Time.realtimeSinceStartup;
        // The table is assigned before the asset is read, so if loading or parsing throws, later
        // calls to descriptors get an empty table and do not retry.
        m_descriptors = new Dictionary<int, cardDescriptor>();

        TextAsset data = (TextAsset)StreamingDaemon.getPackFile("BBDD").Load("Cartas", typeof(TextAsset));

        XmlDocument _dc = new XmlDocument();

        // Trimming removes leading whitespace, which would make LoadXml throw if it came before an
        // XML declaration.
        string cleanText = System.Text.Encoding.UTF8.GetString(data.bytes, 0, data.bytes.Length).Trim();
        _dc.LoadXml(cleanText);

        XmlNodeList nodes = _dc.GetElementsByTagName("carta");
       
        foreach (XmlNode node in nodes)
        {
            try
            {
                xmlTools.currentNode = node;
                cardDescriptor desc = new cardDescriptor();
                desc.id = xmlTools.Int("id");
                desc.image = xmlTools.Int("modelo_carta_id");
                // A missing attribute reads as 0, which makes type -501; a stored 503 becomes 2.
                desc.type = xmlTools.Int("modelo_categoria_id") - 501;
                desc.power = xmlTools.Int("categoria_id") - 511;
                desc.duration = xmlTools.Int("duracion");
                desc.resume = xmlTools.String("resumen");
                desc.quarters = xmlTools.Int("cuartos");
                desc.state = xmlTools.Int("estado");
                // The price is parsed as a float and truncated toward zero, so 12.9 becomes 12.
                desc.bitoons = (int)xmlTools.Float("precio");
                desc.duddies = xmlTools.Int("puntos");
                desc.level = xmlTools.Int("nivel");

                // A duplicate id makes Add throw; the catch logs it and skips that element,
                // keeping the first.
                m_descriptors.Add(desc.id, desc);
            }
            catch (Exception e)
            {
                MyDebug.LogError("Error al leer el fichero de cartas " + e);
            }
        }
    }

    public static Dictionary<int, cardDescriptor> descriptors {
        get {
            if (m_descriptors == null) {
                loadDescriptors();
            }
            return m_descriptors;
        }
    }

    public static cardDescriptor? getByID(int _id) {
        if (descriptors.ContainsKey(_id)) {
            return (cardDescriptor?)descriptors[_id];
        }
        else {
            return null;
        }
    }
}
