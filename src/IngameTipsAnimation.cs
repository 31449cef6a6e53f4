using UnityEngine;

public class IngameTipsAnimation : MonoBehaviour {
    public IngameTips tips;

    public float animationTotalDuration = 5f;
    public float slideInDuration = 1f;
        
    public Transform targetLeft;
    public Transform targetCenter;
    
    public TweenTransform tween;

    private float endTime;

    private bool isRunning;
    private bool isEnding;

	// Use this for initialization
	void Start () {
		transform.position = this.targetLeft.position;
	}


    public void StartAnimation()
    {
        // The slide-out starts one slideInDuration before endTime, so the tip is centred for the
        // total minus two slide durations. A 5 s total with 1 s slides leaves 3 s centred.
        this.endTime = Time.time + animationTotalDuration;
        this.isRunning = true;
        isEnding = false;
		TweenTransform.Begin(gameObject, slideInDuration, targetLeft, targetCenter);
    }

    void EndAnimation() {
        if (!this.isEnding || !this.isRunning) return;

        this.isRunning = false;
        this.isEnding = false;

        // EndTip runs only when the slide-out tween finishes, and that is what lets the next tip
        // show.
        this.tips.EndTip();
    }

    private void SlideOut() {
        this.isEnding = true;
		TweenTransform.Begin(gameObject, this.slideInDuration, targetCenter, targetLeft);
        // The callback is attached to the serialized tween reference after Begin, so it needs to
        // be the same tween component that Begin drives.
        this.tween.eventReceiver = this.gameObject;
        this.tween.callWhenFinished = "EndAnimation";
    }

	// Update is called once per frame
	void Update () {
        if ((this.endTime - slideInDuration) < Time.time && !this.isEnding && this.isRunning) {
            this.SlideOut();
        }
	}
}
