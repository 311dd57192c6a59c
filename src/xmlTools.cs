/*
 * Reads typed attribute values from one shared current XML node, which callers must set before
 * reading; a missing attribute and an empty value are both treated as absent.
 */
using UnityEngine;
using System.Xml;

public static class xmlTools
{
    private static XmlNode m_currentNode = null;
    public static XmlNode currentNode
    {
        get { return m_currentNode; }
        set { m_currentNode = value; }
    }

    public static Color Color(string _attr)
    {
        string s = String(_attr);
        if (s == string.Empty)
            return UnityEngine.Color.white;

        // Expects at least six hex digits as RRGGBB; for example "FF8000" gives red 1, green
        // 128/255 ≈ 0.502, blue 0, with alpha 1, and shorter text throws.
        return new Color(System.Convert.ToUInt32(s.Substring(0, 2), 16) / 255.0f, System.Convert.ToUInt32(s.Substring(2, 2), 16) / 255.0f, System.Convert.ToUInt32(s.Substring(4, 2), 16) / 255.0f);
    }
    public static int Int(string _attr)
    {
        string s = String(_attr);
        return s == string.Empty ? 0 : System.Int32.Parse(s);
    }
    public static int IntExt(string _attr)
    {
        string s = String(_attr);
        // Returns -1 instead of 0 for an absent attribute, so a stored 0 can be told apart from a
        // missing one.
        return s == string.Empty ? -1 : System.Int32.Parse(s);
    }
    public static uint UInt(string _attr)
    {
        string s = String(_attr);
        return (uint)(s == string.Empty ? 0 : System.UInt32.Parse(s));
    }
    public static float Float(string _attr)
    {
        string s = String(_attr);
        return s == string.Empty ? 0 : System.Single.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
    }
    public static string String(string _attr)
    {
        // Throws NullReferenceException if currentNode has not been set.
        XmlAttribute attr = m_currentNode.Attributes[_attr];
        return attr == null ? string.Empty : attr.Value;
    }
}
