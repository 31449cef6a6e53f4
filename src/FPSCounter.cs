/*
 * Shows average Update and FixedUpdate frame times and rates, each from its own 100-sample buffer,
 * drawn through OnGUI.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour 
{	
	private GUIText		text;
	
	void Start()
	{
		text = GetComponent<GUIText>();		
	}
	
	private SPFCounter	spfs = new SPFCounter();
	private SPFCounter  spfsFixed = new SPFCounter();
	private float		lastDeltaTime;

	/// <summary>
	/// Ring buffer of the last 100 intervals; the write index wraps to 0, overwriting the oldest
	/// sample.
	/// </summary>
	private class SPFCounter
	{
		private int		current = 0;
		private float[]  spfs = new float[100];

		public void Update(float deltaTime)
		{
			spfs[current] = deltaTime;
			++current;
			if (current == spfs.Length)
			{
				current = 0;
			}			
		}
		
		public float GetAverage()
		{
			float spfAverage = 0;
			
			foreach (float s in spfs)
			{
				spfAverage += s;	
			}
			
			// Divides by the full 100 slots, so slots not yet written count as zero.
			spfAverage /= spfs.Length;
			
			return spfAverage;
		}		
	}
	
	// Update is called once per frame
	void Update () 
	{
		spfs.Update(Time.deltaTime);
		
		
		float spfAverage = spfs.GetAverage();
		float spfFixedAverage = spfsFixed.GetAverage();

		text.text = (1 / spfAverage).ToString("0.0") + " (" + spfAverage.ToString("0.000") + "ms)"
			+ " Fixed: "
			+ (1 / spfFixedAverage).ToString("0.0") + " (" + spfFixedAverage.ToString("0.000") + "ms)"
			+ " " + Time.fixedDeltaTime;
			
	}

	void FixedUpdate()
	{
		float t = Time.realtimeSinceStartup;
		// Measures real time between fixed steps, since Time.deltaTime inside FixedUpdate reports
		// the fixed step rather than the measured gap.
		float dt = t - lastDeltaTime;
		lastDeltaTime = t;

		spfsFixed.Update(dt);
	}

	private void OnGUI()
	{
		GUI.Label(new Rect(5, 5, 150, 60), text.text);
	}
}
