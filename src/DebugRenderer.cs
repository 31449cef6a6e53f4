/*
 * Draws named debug polylines over a camera's image after it renders. Static SetScreenLine calls
 * store copies of lines by name on the instance registered in Awake, so that instance must exist
 * before they run, and a null line removes the entry. OnPostRender lazily builds a blended
 * vertex-colour material and emits each line's consecutive point pairs as GL segments.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugRenderer : MonoBehaviour
{
	public class Line
	{
		public Color color = Color.white;
		public List<Vector3> points = new List<Vector3> ();

		public Line Copy ()
		{
			Line l = new Line ();
			l.color = color;
			foreach (Vector3 p in points) {
				l.points.Add (p);
			}
			return l;
		}
	}

	private static Material s_lineMaterial;
	private Dictionary<string, Line> screenLines = new Dictionary<string, Line>();

	private static DebugRenderer s_instance = null;

	#region Static Interface
	public static void SetScreenLine (string name, Line line, Rect r)
	{
		if (line == null) {
			SetScreenLine (name, null);
			return;
		}
		List<Vector3> modifiedPoints = new List<Vector3> ();
		for (int i = 0; i < line.points.Count; ++i) {
			Vector3 point = line.points [i];
			// Points are fractions of r: for example, x 0.5 with r.x 100 and width 200 maps to
			// pixel 200.
			point.x = r.x + r.width * point.x;
			point.y = r.y + r.height * point.y;
			modifiedPoints.Add (point);
		}
		// The caller's point list is swapped only while the copy is taken and then restored, so
		// the line passed in is left unchanged.
		List<Vector3> holder = line.points;
		line.points = modifiedPoints;
		SetScreenLine (name, line);
		line.points = holder;
	}

	public static void SetScreenLine (string name, Line line)
	{
		if (line != null) {
			s_instance.screenLines[name] = line.Copy ();
		} else {
			s_instance.screenLines.Remove (name);
		}
	}
	#endregion

	void Awake ()
	{
		if (s_instance != null) {
			Debug.LogError ("DebugRenderer already exists");
		}
		s_instance = this;
	}

	void OnPostRender ()
	{
		CreateLineMaterial ();

		GL.PushMatrix ();
		s_lineMaterial.SetPass (0);
		GL.LoadOrtho ();
		GL.Begin (GL.LINES);

		foreach (Line line in screenLines.Values) {
			GL.Color (line.color);
			for (int i = 1; i < line.points.Count; ++i) {
				Vector3 prev = line.points [i - 1];
				// Pixel coordinates are divided by the screen size because GL.LoadOrtho maps 0 to
				// 1 across the viewport.
				GL.Vertex (new Vector3(prev.x / Screen.width, prev.y / Screen.height, 0f));
				Vector3 next = line.points [i];
				GL.Vertex (new Vector3(next.x / Screen.width, next.y / Screen.height, 0f));
			}
		}
		
		GL.End ();
		GL.PopMatrix ();
	}

	private static void CreateLineMaterial ()
	{
		if (!s_lineMaterial) {
			// Simple alpha-blended shader that draws vertex colors.
			s_lineMaterial = new Material ("Shader \"Lines/Colored Blended\" {" +
			                               "SubShader { Pass { " +
			                               "    Blend SrcAlpha OneMinusSrcAlpha " +
			                               "    ZWrite Off Cull Off Fog { Mode Off } " +
			                               "    BindChannels {" +
			                               "     Bind \"vertex\", vertex Bind \"color\", color }" +
			                               "} } }");
			s_lineMaterial.hideFlags = HideFlags.HideAndDontSave;
			s_lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
		}
	}
}
