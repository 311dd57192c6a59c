/*
 * Builds a lazily loaded table of pack definitions keyed by id from the sobre elements of the
 * "Tienda" XML asset in the "BBDD" pack, and logs how long the load took.
 */
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;

public struct packDescriptor {
    public int id;
    public int category;
    public int state;
    public int bitoons;
    public int duddies;
    public int level;

    private static Dictionary<int, packDescriptor> m_descriptors;
    public static void loadDescriptors() {
        float timemark = Time.realtimeSinceStartup;

        m_descriptors = new Dictionary<int, packDescriptor>();
        // The as cast yields null if the asset is not a TextAsset; the next use of data then
        // throws before any element is read.
        TextAsset data = StreamingDaemon.getPackFile("BBDD").Load("Tienda", typeof(TextAsset)) as TextAsset;

        XmlDocument _dc = new XmlDocument();

        string cleanText = System.Text.Encoding.UTF8.GetString(data.bytes, 0, data.bytes.Length).Trim();
        _dc.LoadXml(cleanText);

        XmlNodeList nodes = _dc.GetElementsByTagName("sobre");
       
        foreach (XmlNode node in nodes)
        {
            try
            {
                xmlTools.currentNode = node;

                packDescriptor desc = new packDescriptor();

                desc.id = xmlTools.Int("id");
                // categoria_id is stored minus 5500, so 5502 becomes 2 and a missing attribute
                // gives -5500.
                desc.category = xmlTools.Int("categoria_id") - 5500;
                desc.state = xmlTools.Int("estado");
                // Float parsing uses the invariant culture and the cast truncates, so "7.5" gives
                // 7.
                desc.bitoons = (int)xmlTools.Float("precio");
                desc.duddies = xmlTools.Int("puntos");
                desc.level = xmlTools.Int("nivel");

                // A duplicate or malformed element is logged in the catch below and skipped, so
                // the table may hold fewer entries than there are elements.
                m_descriptors.Add(desc.id, desc);
            }
            catch (Exception e)
            {
                MyDebug.LogError("Error al leer el fichero de packs " + e);
            }
        }

        MyDebug.Log("Tiempo empleado en la carga de packs:" + (Time.realtimeSinceStartup - timemark));

    }

    public static Dictionary<int, packDescriptor> descriptors {
        get {
            if (m_descriptors == null) {
                loadDescriptors();
            }
            return m_descriptors;
        }
    }

    public static packDescriptor? getByID(int _id) {
        if (descriptors.ContainsKey(_id)) {
            return (packDescriptor?)descriptors[_id];
        }
        else {
            return null;
        }
    }
}
