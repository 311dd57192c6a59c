/*
 * Parses every "modelo" element of the "Modelo_Talento" XML asset in the "BBDD" pack into a
 * descriptor holding an id and three category ids, and caches them in a static dictionary keyed by
 * id. The descriptors property loads this cache on first access, and getByID reads through that
 * property, returning null for ids that are not present.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public struct talentModelDescriptor
{
    public int id;
    public int[] categorias;
    static Dictionary<int, talentModelDescriptor> m_descriptors;
    public static void loadDescriptors()
    {
        float t1 = Time.realtimeSinceStartup;
        m_descriptors = new Dictionary<int, talentModelDescriptor>();
        TextAsset descriptorFile = StreamingDaemon.getPackFile("BBDD").Load("Modelo_Talento", typeof(TextAsset)) as TextAsset;
        var myXml = new System.Xml.XmlDocument();
        string s = Encoding.UTF8.GetString(descriptorFile.bytes, 0, descriptorFile.bytes.Length).Trim();
        myXml.LoadXml(s);
        int n;
        System.Xml.XmlNodeList l = myXml.GetElementsByTagName("modelo");
        foreach (System.Xml.XmlNode node in l)
        {
            try
            {
                xmlTools.currentNode = node;
                talentModelDescriptor d = new talentModelDescriptor();
                d.id = xmlTools.Int("id");

                d.categorias = new int[3];
                // Category ids are taken by position from the first three child nodes, not by
                // element name.
                for (n = 0; n < 3; n++)
                {
                    xmlTools.currentNode = node.ChildNodes[n];
                    d.categorias[n] = xmlTools.Int("id");
                }
                MyDebug.Log(d.id + " " + d.categorias[0] + " " + d.categorias[1] + " " + d.categorias[2]);
                // Add runs only after every read has succeeded, so an element that fails adds
                // nothing. A repeated id makes Add throw, which keeps the first entry.
                m_descriptors.Add(d.id, d);
            }
            catch (System.Exception ex)
            {
                MyDebug.LogError("Error al leer el fichero de cartas " + ex);
            }
        }
        MyDebug.Log("Tiempo empleado en la carga de Tienda: " + (Time.realtimeSinceStartup - t1));
    }
    public static Dictionary<int, talentModelDescriptor> descriptors
    {
        get
        {
            // Only the first access loads; later calls reuse the cached dictionary.
            if (m_descriptors == null)
            {
                loadDescriptors();
            }
            return m_descriptors;
        }
    }
    public static talentModelDescriptor? getByID(int _id)
    {
        if (descriptors.ContainsKey(_id))
            return m_descriptors[_id];
        return null;
    }
}
