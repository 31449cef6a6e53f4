using UnityEngine;

/// <summary>
/// OnGUI drawing helpers for textures and touches.
/// </summary>
public class GUIUtils
{
	/// <summary>
	/// Draws the texture and returns true on the frame a touch begins inside it. A mirrored rect
	/// (negative width, see LocalizationUtils.Localize) is normalised before the hit test.
	/// </summary>
	public static bool DrawButton(Rect r, Texture2D tex)
	{
		GUI.DrawTexture(r, tex);

		if (r.width < 0)
		{
			r.x += r.width;
			r.width = -r.width;
		}
		return GUIMisc.HasFingerDown(r);
	}

	/// <summary>
	/// The height that keeps the texture's aspect ratio at this width.
	/// </summary>
	public static float CalcH(float width, Texture tex)
	{
		return width * tex.height / tex.width;
	}

	/// <summary>
	/// The width that keeps the texture's aspect ratio at this height.
	/// </summary>
	public static float CalcW(float height, Texture tex)
	{
		return height * tex.width / tex.height;
	}

	/// <summary>
	/// The first touch's position in screen pixels, else the mouse position.
	/// </summary>
	public static Vector3 TouchPosition()
	{
		Touch[] touches = Input.touches;
		if (touches.Length > 0)
		{
			return touches[0].position;
		}
		return Input.mousePosition;
	}
}
