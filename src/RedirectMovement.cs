using UnityEngine;

public class RedirectMovement : MonoBehaviour
{
	public Camera carCamera;
	public TweenTransform tweenScript;
	// Update is called once per frame
	void Update ()
	{
		if (carCamera == null)
			return;
		if (tweenScript == null)
		{
			tweenScript = GetComponent<TweenTransform>();
			if (tweenScript == null)
				return;
		}
		
		//change projection matrix offset
		float start = GetOffset(tweenScript.from);
		float end = GetOffset(tweenScript.to);
		
		// The offset follows the tween's progress, so the car view shifts sideways with the page.
		float offset = Mathf.Lerp(start, end, tweenScript.GetPositionFactor());
		
		//set custom projection matrix
		Matrix4x4 projMatrix = carCamera.projectionMatrix;
		// m02 shifts the projection horizontally, moving the image off-centre without moving the
		// camera.
		projMatrix.m02 = offset;
		carCamera.projectionMatrix = projMatrix;
	}
	private float GetOffset(Transform tr)
	{
		if (tr.name.Contains("Left") || tr.name.Contains("Right"))
		{
			//return offset with orig offset sign 
			return -2 * Mathf.Sign(tr.localPosition.x);
		}
		else
			return 0; // neutral position

	}
}
