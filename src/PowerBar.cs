using UnityEngine;

/// <summary>
/// A bar graphic filled to value (0..1). The value is a field (MenuController writes it through
/// out parameters), so the bar follows it in Update.
/// </summary>
public class PowerBar : MonoBehaviour
{
	public float value;
	/// <summary>
	/// The fill widget, scaled along x; its initial x scale is the full bar.
	/// </summary>
	public Transform fill;

	private float fullWidth;

	void Start()
	{
		fullWidth = fill.localScale.x;
	}

	void Update()
	{
		// Performance sums can exceed 1, so the bar stops at full.
		Vector3 scale = fill.localScale;
		scale.x = fullWidth * Mathf.Clamp01(value);
		fill.localScale = scale;
	}
}
