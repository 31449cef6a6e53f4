/*
 * Draws a bar with two arrows and a metre label between an obstacle point and a car corner, turned
 * toward the camera and faded by the clipping coefficient.
 */
using UnityEngine;

public class DistanceIndicator : MonoBehaviour
{
	public float scale = 0.3f;
	public Transform arrowLeft;
	public Transform center;
	public Transform arrowRight;
	public TextMesh text;
	
	private Blend colorAlpha;
	
	void Awake() {
		this.colorAlpha = new Blend(1, 0);
		this.transform.localScale = Vector3.one * scale;
		text.transform.localScale = text.transform.localScale / scale / 2;
		foreach (Renderer r in GetComponentsInChildren<Renderer>()) {
			r.material.color = new Color(1, 1, 1, 0.5f);
		}
	}
	
	public void SetPosition (Vector3 pos1, Vector3 pos2, int clippingCoeff, bool hideIndicator) {
		
		// Coefficient 1 gives alpha 0 and 4 gives 1. The blend advances here rather than in
		// Update, so it keeps running while the object is inactive.
		this.colorAlpha.target = hideIndicator ? 0 : (clippingCoeff - 1) / 3f;
		this.colorAlpha.Update();
		
		bool activate = this.colorAlpha.value > 0;
		
		if (this.gameObject.activeSelf != activate) {
			this.gameObject.SetActive(activate);
		}
		 
		if (activate) {
			
			Vector3 pos = (pos1 + pos2) / 2;
			Vector3 posToCamera = Camera.main.transform.position - pos;
			Vector3 diff = (pos2 - pos1);
			
			Vector3 up = Vector3.Cross(Vector3.up, diff);
			// The bar lies along the horizontal perpendicular to the gap, flipped to the camera's
			// side.
			if (Vector3.Dot(up, posToCamera) < 0) up = -up;
			
			transform.position = pos;
			transform.LookAt(pos + up, Vector3.up);
			
			float actualMagnitude = diff.magnitude;
			// Length is in local units, at least 2: 1.5 m at scale 0.3 gives 5, a centre piece of
			// 3 and arrows at plus and minus 2.
			float neededDistance = Mathf.Max(actualMagnitude / this.scale, 2);
			center.localScale = new Vector3(neededDistance - 2, 0.5f, 1.0f);
			arrowLeft.localPosition = new Vector3(neededDistance / 2 - 0.5f, 0, 0);
			arrowRight.localPosition = new Vector3(-neededDistance / 2 + 0.5f, 0, 0);
			text.text = actualMagnitude.ToString("0.0")+"m";
			
			Color c = new Color(1, 1, 1, this.colorAlpha.value);
			foreach (Renderer r in GetComponentsInChildren<Renderer>()) {
				r.material.color = c;
			}
		}
	}
	
	public float ColorAlpha () {
		// Alpha on a 0 to 255 scale, or 0 before Awake has made the blend.
		return this.colorAlpha != null ? this.colorAlpha.value * 255f : 0f;
	}
}
