/*
 * Picks one of five numbered driving tips from the car's state, the distance indicator and
 * progress along the line. It shows the tip through a localized label and an IngameTipsAnimation,
 * which calls EndTip when done. Each tip timer holds the Time.time it started: 0 means idle, and a
 * value below one frame's deltaTime counts as unset. Nothing runs unless the UI allows driving.
 * Timers start only while no tip is pending, and when several fire in one frame the later one wins
 * because each writes showTip.
 */
using UnityEngine;

public class IngameTips : MonoBehaviour {
    internal bool isShowingTip = false;
    public UILabel tipText;
    public IngameTipsAnimation animation;

    private int showTip = 0;

    public float durationTip1 = 3f;
    private float startAccTip1 = 0;

    public float durationTip2 = 3f;
    public float limitAlphaTip2 = 128f;
    public int showAfterTimesTip2 = 3;
    private float startAccTip2 = 0;
    private int timesRepeatedTip2 = 0;
    private float sumAlphas = 0;
    private int numAlphas = 0;

    public float durationTip3 = 3f;
    public float limitAngleTip3 = 30f;
    private float startAccTip3 = 0;
    
    public float durationTip4 = 3f;
    public float showAfterTimesTip4 = 3f;
    private float startAccTip4 = 0f;
    private int timesRepeatedTip4 = 0;

    public int pointsToSkipTip5 = 5;
    private int lastPointTip5 = 0;

    private CarWheelControl car;
    private DistanceCounter counter;
    private FollowTheLine theLine;
    private InGameUIController inGameUI;

	// Use this for initialization
	void Start () {
        this.car = Utils.FindSceneObject<CarWheelControl>();
        this.counter = this.car.gameObject.GetComponent<DistanceCounter>();
        this.theLine = Utils.FindSceneObject<FollowTheLine>();
        this.inGameUI = Utils.FindSceneObject<InGameUIController>();

    }
	
	// Update is called once per frame
	void Update () {
        this.UpdateTips();
    }

    private void UpdateTips() {
        if (!this.inGameUI.CanDrive()) return;

        this.UpdateTip1();
        this.UpdateTip2();
        this.UpdateTip3();
        this.UpdateTip4();
        this.UpdateTip5();
        this.ShowNewTip();
    }

    private void UpdateTip1() {
        // Tip 1 means not drifting for durationTip1 seconds. While drifting, the start is pushed
        // to now each frame, so a drift ending at 10 s with duration 3 fires after 13 s.
        if (!this.car.isDrifting) {
            // No accumulated time -> set a new start time
            if (startAccTip1 < Time.deltaTime && this.showTip == 0) {
                this.startAccTip1 = Time.time;
            }
            // Accumulated time exceeds limit level -> ok to show tip
            if ((Time.time - this.startAccTip1) > durationTip1 && this.startAccTip1 > 0) {
                this.showTip = 1;
                this.startAccTip1 = 0;
            }
        }
        else {
            this.startAccTip1 = Time.time;
        }
    }

    private void UpdateTip2() {
        DistanceIndicator di = this.counter.distanceIndicator;
        if (di.gameObject.activeSelf) {
            // ColorAlpha runs from 0 to 255, so the running average is compared with
            // limitAlphaTip2 on that scale. The sum survives the indicator hiding, so one average
            // can span several showings.
            this.sumAlphas += di.ColorAlpha();
            this.numAlphas++;

            float alpha = this.sumAlphas / this.numAlphas;

            // Time is running
            if (alpha < this.limitAlphaTip2 && this.startAccTip2 < Time.deltaTime && this.showTip == 0) {
                this.startAccTip2 = Time.time;
            }
            // Alpha has gone over the setup limit -> reset timer
            if (alpha > this.limitAlphaTip2 && this.startAccTip2 > 0) {
                this.startAccTip2 = 0;
            }
            // Accumulated time over limit while alpha still below -> new iteration
            if ((Time.time - this.startAccTip2) > this.durationTip2  && this.startAccTip2 > 0) {
                this.timesRepeatedTip2++;
                // Reset
                this.startAccTip2 = 0;
                this.sumAlphas = this.numAlphas = 0;
            }
        }
        else {
            // A spell that ends with the indicator hiding while the average is below the limit
            // still counts as one repetition.
            if (this.numAlphas > 0 && this.startAccTip2 > 0) {
                float alpha = this.sumAlphas / this.numAlphas;
                if (alpha < this.limitAlphaTip2) {
                    // End last iteration
                    this.timesRepeatedTip2++;
                }
            }
            this.startAccTip2 = 0;
        }

        // The test is strictly greater, so with showAfterTimesTip2 at 3 the tip needs a fourth
        // repetition.
        if (this.timesRepeatedTip2 > this.showAfterTimesTip2) {
            this.showTip = 2;
            // Reset
            this.startAccTip2 = 0;
            this.sumAlphas = this.numAlphas = 0;
            this.timesRepeatedTip2 = 0;
        }
    }

    private void UpdateTip3() {
        if (this.car.isDrifting) {
            float angle = Mathf.Abs(this.car.driftInitAngle);

            if (this.startAccTip3 < Time.deltaTime && angle < limitAngleTip3 && this.showTip == 0) {
                this.startAccTip3 = Time.time;
            }
            // Tip 3 means drifting with a start angle under limitAngleTip3 for durationTip3
            // seconds; a wider angle cancels the timer.
            if (this.startAccTip3 > 0 && angle > limitAngleTip3) {
                this.startAccTip3 = 0;
            }
            // Time is over
            if (Time.time - this.startAccTip3 > this.durationTip3 && this.startAccTip3 > 0) {
                this.showTip = 3;
                this.startAccTip3 = 0;
            }
        }
        else {
            this.startAccTip3 = 0;
        }
    }

    private void UpdateTip4() {
        if (this.car.isDrifting) {
            if (this.startAccTip4 < Time.deltaTime && this.showTip == 0) {
                this.startAccTip4 = Time.time;
            }
        }
        else {
            // Ending an iteration
            if ((Time.time - this.startAccTip4) < this.durationTip4 && this.startAccTip4 > 0) {
                this.timesRepeatedTip4++;
            }
            // New iteration
            if ((Time.time - this.startAccTip4) > this.durationTip4 && this.startAccTip4 > 0) {
                this.timesRepeatedTip4 = 0;
            }
            this.startAccTip4 = 0;
        }

        if (this.timesRepeatedTip4 >= this.showAfterTimesTip4) {

            this.showTip = 4;
            // Reset
            this.startAccTip4 = 0;
            this.timesRepeatedTip4 = 0;
        }
    }

    private void UpdateTip5() {
        int cp = this.theLine.CurrentPoint();

        // Tip 5 means the current point jumped by more than pointsToSkipTip5 since last frame,
        // such as 10 to 16 with the default 5, which FollowTheLine's forward search can cause.
        if ((cp - this.lastPointTip5) > this.pointsToSkipTip5) {
            this.showTip = 5;
        }

        this.lastPointTip5 = cp;
    }

    private void ShowNewTip() {
        // Don't show new tip if there's one on screen or we're not hitting the right condition or we've reached the end
        if (this.isShowingTip || this.showTip == 0 || this.car.raceFinished) return;

        this.isShowingTip = true;
        
        UILocalize loc = this.tipText.GetComponent<UILocalize>();
        Debug.Log("Localize test: " + (loc == null) + ". " + loc.gameObject.name);
        // The label key is built from the tip number, "InGameTip" followed by 1 to 5.
        loc.key = "InGameTip" + this.showTip;
        loc.Localize();

        this.animation.StartAnimation();
    }
    
    public void EndTip () {
        // Clears the shown tip's timer so its condition must build up again; tip 5 has no timer.
        // Resetting showTip and isShowingTip lets the next tip show.
        switch (this.showTip) {
            case 1: this.startAccTip1 = 0; break;
            case 2: this.startAccTip2 = 0; break;
            case 3: this.startAccTip3 = 0; break;
            case 4: this.startAccTip4 = 0; break;
        }
		this.showTip = 0;
        this.isShowingTip = false;
    }
}
