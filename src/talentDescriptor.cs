/*
 * Builds a lazily loaded table of talent definitions keyed by id from the talento elements of the
 * "Talentos" XML asset in the "BBDD" pack, and logs the load time. Every attribute is copied
 * exactly as read, with no offset subtracted.
 */
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;

public struct talentDescriptor {
    public int id;
    public int categoria_id;
    public int nivel;
    public int nivel_equipo;
    public int coste;
    public int tipo;
    public int recarga;
    public int duracion;
    public int efecto_tipo;
    public int efecto_valor;

    private static Dictionary<int, talentDescriptor> m_descriptors;
    public static void loadDescriptors() {
        float timemark = Time.realtimeSinceStartup;
        // Assigned before the asset is read, so an exception while loading leaves an empty table
        // that descriptors returns from then on.
        m_descriptors = new Dictionary<int, talentDescriptor>();

        TextAsset data = StreamingDaemon.getPackFile("BBDD").Load("Talentos", typeof(TextAsset)) as TextAsset;

        XmlDocument _dc = new XmlDocument();

        string cleanText = System.Text.Encoding.UTF8.GetString(data.bytes, 0, data.bytes.Length).Trim();
        _dc.LoadXml(cleanText);

        XmlNodeList nodes = _dc.GetElementsByTagName("talento");
       
        foreach (XmlNode node in nodes)
        {
            try
            {
                // xmlTools reads whichever node was set last, so this assignment must come before
                // every read for this element.
                xmlTools.currentNode = node;

                talentDescriptor desc = new talentDescriptor();
                desc.id = xmlTools.Int("id");
                desc.categoria_id = xmlTools.Int("categoria_id");
                desc.nivel = xmlTools.Int("nivel");
                desc.nivel_equipo = xmlTools.Int("nivel_equipo");
                desc.coste = xmlTools.Int("coste");
                desc.tipo = xmlTools.Int("tipo");
                desc.recarga = xmlTools.Int("recarga");
                desc.duracion = xmlTools.Int("duracion");
                desc.efecto_tipo = xmlTools.Int("efecto_tipo");
                desc.efecto_valor = xmlTools.Int("efecto_valor");

                // A duplicate id makes Add throw; the catch logs the element and carries on with
                // the next one.
                m_descriptors.Add(desc.id, desc);
            }
            catch (Exception e)
            {
                MyDebug.LogError("Error al leer el fichero de cartas " + e);
            }
        }

        MyDebug.Log("Tiempo empleado en la carga de Tienda: " + (Time.realtimeSinceStartup - timemark));
    }

    public static Dictionary<int, talentDescriptor> descriptors {
        get {
            if (m_descriptors == null) {
                loadDescriptors();
            }
            return m_descriptors;
        }
    }

    /// <summary>
    /// Returns null for an unknown id; the first call also triggers the load through descriptors.
    /// </summary>
    public static talentDescriptor? getByID(int _id) {
        if (descriptors.ContainsKey(_id)) {
            return (talentDescriptor?)descriptors[_id];
        }
        else {
            return null;
        }
    }
}
