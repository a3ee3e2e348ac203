// Stands in for ILOG.Diagrammer.Graphic.GraphicSymbol and its Path children as read by
// GraphicObject.FromXmlStream: each Path's Data (M, L, C, z commands), DataTransform (translate,
// scale) and Fill (a colour name or "r, g, b") become a filled System.Drawing path.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;

namespace ILOG.Diagrammer.Graphic
{
	public class GraphicSymbol : GraphicObject
	{
		private readonly List<KeyValuePair<GraphicsPath, Color>> paths = new List<KeyValuePair<GraphicsPath, Color>>();

		internal static GraphicSymbol Read(Stream stream)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(stream);
			GraphicSymbol symbol = new GraphicSymbol();
			XmlElement root = null;
			foreach (XmlNode n in doc.DocumentElement.ChildNodes)
				if (n.LocalName == "GraphicSymbol")
					root = (XmlElement)n;
			if (root == null)
				throw new FormatException("No GraphicSymbol element.");
			symbol.ToolTip = root.GetAttribute("ToolTip");
			RectangleF all = RectangleF.Empty;
			foreach (XmlNode n in root.GetElementsByTagName("Path", root.NamespaceURI))
			{
				XmlElement e = (XmlElement)n;
				GraphicsPath path = ParseData(e.GetAttribute("Data"));
				path.Transform(ParseTransform(e.GetAttribute("DataTransform")));
				symbol.paths.Add(new KeyValuePair<GraphicsPath, Color>(path, ParseColor(e.GetAttribute("Fill"))));
				all = all.IsEmpty ? path.GetBounds() : RectangleF.Union(all, path.GetBounds());
			}
			symbol.Size = new Size2D((float)Math.Ceiling(all.Right), (float)Math.Ceiling(all.Bottom));
			return symbol;
		}

		private static float[] Numbers(string s)
		{
			MatchCollection m = Regex.Matches(s, @"-?[0-9.]+(E-?[0-9]+)?", RegexOptions.IgnoreCase);
			float[] result = new float[m.Count];
			for (int i = 0; i < m.Count; i++)
				result[i] = float.Parse(m[i].Value, NumberStyles.Float, CultureInfo.InvariantCulture);
			return result;
		}

		private static GraphicsPath ParseData(string data)
		{
			GraphicsPath path = new GraphicsPath();
			PointF current = PointF.Empty;
			foreach (Match m in Regex.Matches(data, @"([MLCz])([^MLCz]*)"))
			{
				float[] v = Numbers(m.Groups[2].Value);
				switch (m.Groups[1].Value)
				{
					case "M":
						path.StartFigure();
						current = new PointF(v[0], v[1]);
						break;
					case "L":
						for (int i = 0; i + 1 < v.Length; i += 2)
						{
							PointF p = new PointF(v[i], v[i + 1]);
							path.AddLine(current, p);
							current = p;
						}
						break;
					case "C":
						for (int i = 0; i + 5 < v.Length; i += 6)
						{
							PointF p = new PointF(v[i + 4], v[i + 5]);
							path.AddBezier(current, new PointF(v[i], v[i + 1]), new PointF(v[i + 2], v[i + 3]), p);
							current = p;
						}
						break;
					case "z":
						path.CloseFigure();
						break;
				}
			}
			return path;
		}

		/// <summary>"translate(x,y) scale(sx[,sy])": scaled first, then moved.</summary>
		private static Matrix ParseTransform(string transform)
		{
			Matrix matrix = new Matrix();
			foreach (Match m in Regex.Matches(transform, @"(translate|scale)\(([^)]*)\)"))
			{
				float[] v = Numbers(m.Groups[2].Value);
				if (m.Groups[1].Value == "translate")
					matrix.Translate(v[0], v.Length > 1 ? v[1] : 0);
				else
					matrix.Scale(v[0], v.Length > 1 ? v[1] : v[0]);
			}
			return matrix;
		}

		private static Color ParseColor(string fill)
		{
			float[] v = Numbers(fill);
			return v.Length == 3 ? Color.FromArgb((int)v[0], (int)v[1], (int)v[2]) : Color.FromName(fill);
		}

		protected internal override void Paint(Graphics g)
		{
			g.TranslateTransform(Bounds.X, Bounds.Y);
			foreach (KeyValuePair<GraphicsPath, Color> p in paths)
				using (Brush b = new SolidBrush(p.Value))
					g.FillPath(b, p.Key);
			g.TranslateTransform(-Bounds.X, -Bounds.Y);
		}
	}
}
