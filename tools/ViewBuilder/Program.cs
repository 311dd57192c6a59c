// Builds each GUI pack <gui>/<name>.pack/ (main.bytes: a newFileDef written by its own serialize();
// mesh<id>.mesh: the rectangles) from its source <gui>/src/<name>.view, an indented tree, one child a
// line, '#' at the start a comment:
//   sprite NAME x y [w h] [Class] [frames=N]  a sprite (w h: a rectangle behind its children)
//   rect x y w h                              a rectangle
//   button NAME x y w h ["label"]             a button; the rectangle is its hit area
//   toggle NAME x y w h ["label"]             a button that stays down when pressed (userValue true)
//   text NAME x y w h ["text"] [editable] [password] [multiline] [wordwrap] [right|center] [size=N]
//        [max=N] [font=F]                     a text (font: Resources Fonts/F, default Sans)
//   lib NAME (top level)                      the library symbol NAMEGC; a sprite of that class
//                                             without children of its own is that symbol
//   include NAME                              the lines of src/NAME.part, indented here
// Any child: #RRGGBB[AA] its colour; on=N only on frame N of its parent; NAME "-" leaves it unnamed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

class Node
{
	public string kind, name, cls, label;
	public List<float> num = new List<float>();
	public Dictionary<string, string> opt = new Dictionary<string, string>();
	public HashSet<string> words = new HashSet<string>();
	public Color? color;
	public List<Node> kids = new List<Node>();
	public float this[int i] { get { return i < num.Count ? num[i] : 0; } }
	public int Int(string key, int value) { string v; return opt.TryGetValue(key, out v) ? int.Parse(v) : value; }
}

class ViewBuilder
{
	static readonly Color Grey = new Color(0.5f, 0.5f, 0.5f, 1), Blue = new Color(0.25f, 0.4f, 0.7f, 1);
	string m_src, m_pack;
	List<newCharacterDef> m_chars = new List<newCharacterDef>();
	Dictionary<string, int> m_shapes = new Dictionary<string, int>(), m_fonts = new Dictionary<string, int>();
	Dictionary<string, int> m_libs = new Dictionary<string, int>();

	static int Main(string[] args)
	{
		foreach (string file in Directory.GetFiles(Path.Combine(args[0], "src"), "*.view"))
		{
			string pack = Path.Combine(args[0], Path.GetFileNameWithoutExtension(file) + ".pack");
			if (Directory.Exists(pack)) Directory.Delete(pack, true);
			Directory.CreateDirectory(pack);
			new ViewBuilder { m_src = Path.GetDirectoryName(file), m_pack = pack }.Build(file);
		}
		return 0;
	}

	void Build(string file)
	{
		Node root = new Node();
		List<KeyValuePair<int, Node>> open = new List<KeyValuePair<int, Node>> { new KeyValuePair<int, Node>(-1, root) };
		foreach (string line in Lines(file, ""))
		{
			string body = line.Trim();
			int indent = line.Length - line.TrimStart().Length;
			if (body.Length == 0 || body[0] == '#') continue;
			while (open[open.Count - 1].Key >= indent) open.RemoveAt(open.Count - 1);
			Node n = Parse(body);
			open[open.Count - 1].Value.kids.Add(n);
			open.Add(new KeyValuePair<int, Node>(indent, n));
		}
		foreach (Node n in root.kids.FindAll(k => k.kind == "lib"))
		{
			n.kind = "sprite";
			n.cls = n.name + "GC";
			m_libs[n.cls] = Char(n);
			root.kids.Remove(n);
		}
		newSpriteDef main = Sprite(root.kids, null, 1, false);
		newFileDef def = new newFileDef { characters = m_chars.ToArray(), baseSpriteDef = main };
		File.WriteAllBytes(Path.Combine(m_pack, "main.bytes"), def.serialize());
	}

	IEnumerable<string> Lines(string file, string indent)
	{
		foreach (string line in File.ReadAllLines(file))
		{
			if (!line.Trim().StartsWith("include ")) yield return indent + line;
			else foreach (string l in Lines(Path.Combine(m_src, line.Trim().Substring(8).Trim() + ".part"), indent + line.Substring(0, line.Length - line.TrimStart().Length)))
				yield return l;
		}
	}

	static Node Parse(string s)
	{
		Node n = new Node();
		MatchCollection m = Regex.Matches(s, "\"[^\"]*\"|\\S+");
		n.kind = m[0].Value;
		for (int i = 1; i < m.Count; i++)
		{
			string t = m[i].Value;
			float f;
			if (t[0] == '"') n.label = t.Substring(1, t.Length - 2).Replace("\\n", "\n");
			else if (t[0] == '#') n.color = Hex(t);
			else if (t.Contains("=")) n.opt[t.Split('=')[0]] = t.Split('=')[1];
			else if (float.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) n.num.Add(f);
			else if (i == 1 && n.kind != "rect") n.name = t == "-" ? null : t;
			else if (n.kind == "sprite") n.cls = t;
			else n.words.Add(t);
		}
		return n;
	}

	static Color Hex(string t)
	{
		Func<int, float> v = i => Convert.ToInt32(t.Substring(1 + 2 * i, 2), 16) / 255f;
		return new Color(v(0), v(1), v(2), t.Length > 7 ? v(3) : 1);
	}

	int Add(newCharacterDef c)
	{
		m_chars.Add(c);
		return c.id = m_chars.Count;
	}

	/// Frame 0 places the children (a child with on=N goes on frame N and off on the next).
	newSpriteDef Sprite(List<Node> kids, string cls, int frames, bool add = true)
	{
		List<newActionDef>[] actions = new List<newActionDef>[frames];
		for (int i = 0; i < frames; i++) actions[i] = new List<newActionDef>();
		for (int depth = 1; depth <= kids.Count; depth++)
		{
			Node k = kids[depth - 1];
			int on = k.Int("on", -1);
			newPlaceDef p = new newPlaceDef { depth = depth, character = Char(k), flags = 0x04, position = new Vector3(k[0], -k[1], 0) };
			if (k.name != null)
			{
				p.flags |= 0x20;
				p.name = k.name;
			}
			actions[Math.Max(on, 0)].Add(p);
			if (on >= 0 && on + 1 < frames) actions[on + 1].Add(new newRemoveDef { depth = depth });
		}
		newSpriteDef s = new newSpriteDef { customType = cls ?? "newSprite", frames = Array.ConvertAll(actions, a => new newFrameDef { actions = a.ToArray() }) };
		if (add) Add(s);
		return s;
	}

	int Char(Node k)
	{
		switch (k.kind)
		{
			case "rect": return Shape(k[2], k[3], k.color ?? Grey);
			case "text": return Text(k);
			case "button": case "toggle": return Button(k);
			case "sprite":
				if (k.kids.Count == 0 && k.cls != null && m_libs.ContainsKey(k.cls)) return m_libs[k.cls];
				if (k.num.Count > 2) k.kids.Insert(0, new Node { kind = "rect", num = { 0, 0, k[2], k[3] }, color = k.color });
				return Sprite(k.kids, k.cls, k.Int("frames", 1)).id;
		}
		throw new Exception("unknown kind: " + k.kind);
	}

	int Shape(float w, float h, Color c)
	{
		string key = string.Join(" ", w, h, c.r, c.g, c.b, c.a);
		int id;
		if (m_shapes.TryGetValue(key, out id)) return id;
		id = Add(new newShapeDef { bounds = new Rect(0, 0, w, h), subShapes = new[] { new newSubShapeDef { color = new newColor(c) } } });
		File.WriteAllText(Path.Combine(m_pack, "mesh" + id + ".mesh"), string.Format(CultureInfo.InvariantCulture, "0 0 0\n{0} 0 0\n{0} {1} 0\n0 {1} 0\n", w, -h));
		return m_shapes[key] = id;
	}

	int Text(Node k)
	{
		string font;
		if (!k.opt.TryGetValue("font", out font)) font = "Sans";
		if (!m_fonts.ContainsKey(font)) m_fonts[font] = Add(new newFontDef { fontName = font });
		newTextDef t = new newTextDef { bounds = new Rect(0, 0, k[2], k[3]), idFont = m_fonts[font], size = k.Int("size", 14), maxLength = k.Int("max", 0),
			text = k.label ?? "", baseColor = k.color ?? Color.white, align = (byte)(k.words.Contains("right") ? 1 : k.words.Contains("center") ? 2 : 0) };
		foreach (newTextDef.textFlags f in Enum.GetValues(typeof(newTextDef.textFlags)))
			if (k.words.Contains(f.ToString())) t.flags |= f;
		return Add(t);
	}

	/// Up and over show the rectangle (with the label), down the same darker; a toggle's down is
	/// green and marked "X" when it has no label. The bare rectangle is the hit state.
	int Button(Node k)
	{
		bool toggle = k.kind == "toggle";
		int up = Look(k, k.label);
		newButtonDef b = new newButtonDef { trackAsMenu = toggle, bounds = new Rect(0, 0, k[2], k[3]), states = new[] {
			new newButtonSateDef { depth = 1, character = Look(k, null), flags = 0x08 },
			new newButtonSateDef { depth = 2, character = up, flags = 0x03 },
			new newButtonSateDef { depth = 2, character = toggle ? Look(k, k.label ?? "X") : up, flags = 0x04,
				color = new newColor(toggle ? new Color(0.3f, 1, 0.3f, 1) : new Color(0.6f, 0.6f, 0.6f, 1)) } } };
		return Add(b);
	}

	int Look(Node k, string label)
	{
		if (label == null) return Shape(k[2], k[3], k.color ?? Blue);
		return Sprite(new List<Node> {
			new Node { kind = "rect", num = { 0, 0, k[2], k[3] }, color = k.color ?? Blue },
			new Node { kind = "text", name = "text", num = { 0, (k[3] - 14) / 2, k[2], 14 }, label = label, words = { "center" } } }, null, 1).id;
	}
}
