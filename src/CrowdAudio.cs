/*
 * Drives two crowd sounds from a score factor. One is the looping AudioSource already on the
 * object, the other a source added in Start for one-shot cheers. SetScoreFactor and PlayCheersOnce
 * set Blend targets, and Update copies each Blend's value into its source's volume every frame.
 */
using UnityEngine;

public class CrowdAudio : MonoBehaviour {
	
	public AudioClip audioCrowdCheeringOnce;
	
	private AudioSource crowdLoop;
	private AudioSource crowdOnce;
	
	private Blend crowdLoopVolume;
	private Blend crowdOnceVolume;
	
	private int lastFactor;
	

	void Start() {
		this.crowdLoopVolume = new Blend(3f, 0f);
		this.crowdOnceVolume = new Blend(2f, 0f);
		this.crowdLoop = this.audio;
		this.crowdOnce = this.gameObject.AddComponent<AudioSource>();
		// The cheer source keeps full volume out to 1.5 times the loop's minDistance and shares
		// its maxDistance and rolloff.
		this.crowdOnce.minDistance = this.crowdLoop.minDistance * 1.5f;
		this.crowdOnce.maxDistance = this.crowdLoop.maxDistance;
		this.crowdOnce.rolloffMode = this.crowdLoop.rolloffMode;
	}
	
	void Update () {
		this.crowdLoopVolume.Update();
		this.crowdLoop.volume = this.crowdLoopVolume.value;
		
		this.crowdOnceVolume.Update();
		this.crowdOnce.volume = this.crowdOnceVolume.value;
	}
	
	public void SetScoreFactor(int factor) {
		if (factor == this.lastFactor) return;

		// increase
		if (factor > this.lastFactor) {
			this.crowdOnce.PlayOneShot(this.audioCrowdCheeringOnce);
		}
		// The loop is audible only at factor 4 or more, so dropping from 4 to 3 sets its target to
		// 0.
		this.crowdLoopVolume.target = (float)(factor >= 4 ? 1 : 0);
		this.crowdOnceVolume.target = (float)(factor > this.lastFactor ? 1 : 0);
		this.lastFactor = factor;
	}

	public void PlayCheersOnce() {
		this.crowdOnce.PlayOneShot(this.audioCrowdCheeringOnce);
		this.crowdOnceVolume.target = (float)1;
	}
}
