/*
 * Drives engine, turbo, tire and one-shot sounds from one engine value t. FixedUpdate chooses
 * targetT from average rear-wheel rpm when off the throttle, from a simulated gear climb when
 * accelerating, or from device tilt while drifting. Update eases t toward targetT and passes it to
 * each EngineSfxPart, which plays only inside its own band and fades at the edges. Start must run
 * first: it finds the scene objects and computes each part's maxPitch. With useSliderT set,
 * FixedUpdate does nothing and an on-screen slider sets targetT instead.
 */
using UnityEngine;
using System.Collections.Generic;


public class CarAudio : MonoBehaviour {

    [System.Serializable]
    public class EngineSfxPart {
        public AudioSource sound;
        
        public float minValue;
        public float minFadeValue;
        public float maxFadeValue;
        public float maxValue;
        public float minPitch;
        public float pitchReference;
        /// <summary>
        /// Filled by Start as PitchByValue(maxValue).
        /// </summary>
        internal float maxPitch;

        /// <summary>
        /// Linear pitch equal to minPitch at minValue and 1 at pitchReference; with minValue 0,
        /// pitchReference 0.5 and minPitch 0.6, x = 1 gives 1.8.
        /// </summary>
        public float PitchByValue(float x) {
            return 1f + (x - pitchReference) * ((1f - minPitch) / (pitchReference - minValue));
        }
        
    }

    public List<EngineSfxPart> engineSfx;
    
    public AudioSource tiresSfx;
    private float minTiresPitch = 1f;
    private float maxTiresPitch = 1.2f;

    public AudioSource turboSfx;
    public AudioSource turboStartSfx;
    private bool useTurboSound;
    public float turboFactor = 0.4f;
    public float turboStartFactor = 1.7f;
    
    public AudioClip gearSwitchSfx;

    public AudioSource wallLoopSfx;

    public AudioClip booSound;
    public AudioClip barrelHitSound;
    public AudioClip coneHitSound;
    public AudioClip wallHitSound;

    public AudioClip multiplierSound;
    public AudioClip scoreSound;

       
    CarWheelControl carController;
    CarCustomization carCustom;
    InGameUIController ingameController;
    
    float t;
    float targetT;
    public bool useSliderT;
    float rpmTargetT;
    int lastGear;
    float lastGearSwitchTime;
    int maxRPM = 240;
    public int gearCount = 6;
    float gearShiftFrequency = 0.6f;
    float speedAccumulated;
    bool wasDrifting;
    bool switchGear;
    bool raceStarted;
    
	void Start () {
		carController = Utils.FindSceneObject<CarWheelControl>();
		carCustom = Utils.FindSceneObject<CarCustomization>();
		ingameController = Utils.FindSceneObject<InGameUIController>();
		useTurboSound = carCustom.playerInfo.GetTurbo();
		// turboSfx.volume is rewritten each frame in UpdateEngine; turboStartSfx keeps this
		// volume.
		turboSfx.volume = NGUITools.soundVolume * turboFactor;
		turboStartSfx.volume = NGUITools.soundVolume * turboStartFactor;
		turboSfx.gameObject.SetActive(useTurboSound);
		turboStartSfx.gameObject.SetActive(useTurboSound);
        foreach (var part in engineSfx) {
            part.maxPitch = part.PitchByValue(part.maxValue);
        }
	}
	
    public void FixedUpdate() {
		if(useSliderT)
			return;
        float rpm = (Mathf.Abs(carController.rearLeft.rpm) + Mathf.Abs(carController.rearRight.rpm)) / 2f;

        // A gear sound plays at most once per 0.6 s; a request made sooner waits until then.
        if (switchGear && Time.time > lastGearSwitchTime + gearShiftFrequency) {
            PlayOneShot(gearSwitchSfx);
            lastGearSwitchTime = Time.time;
            switchGear = false;
        }

        if (carController.accPressed) {
            if (carController.isDrifting) {
                float accFactor = Mathf.Clamp(Input.acceleration.x, -1f, 1f);
                // ct is 0 when the device is level and 1 at full tilt; tilt 0.5 gives 1 - cos(π/4)
                // ≈ 0.29, so targetT ≈ 0.89.
                float ct = 1f - Mathf.Cos(0.5f * Mathf.Abs(accFactor) * Mathf.PI);
                targetT = Mathf.Lerp(0.7f, 1.35f, ct);
            }
            else {
                if (wasDrifting) {
                    // Leaving a drift restarts the gear climb at gear 1.
                    lastGear = 1;
                }
                // targetT rises by 0.013 per step in gear 0, falling to 0.006 in the top gear
                // (gearCount - 1).
                targetT += Mathf.Lerp(0.013f, 0.006f, Mathf.InverseLerp(0, gearCount - 1, lastGear));

                // An upshift drops targetT back to the second part's pitchReference, so engineSfx
                // needs at least two entries.
                if (t > 0.9f && lastGear < gearCount - 1) {
                    lastGear++;
                    targetT = engineSfx[1].pitchReference;
                    switchGear = true;
                }
            }
            wasDrifting = carController.isDrifting;
        }
        else {
            // Example: rpm 150 gives targetT 0.5 and gear (int)(150 / 240 * 6) = 3.
            targetT = Mathf.Clamp01(rpm / 300);
            lastGear = (int)(rpm / maxRPM * gearCount);
        }
    }

    public void OnGUI() {
		if(useSliderT) {
	        float w = 10;
	        float scale = Screen.height / 400f;
	        Rect r = new Rect(w * scale, (40 + w) * scale, 160 * scale, 30 * scale);
	        targetT = GUI.HorizontalSlider(r, targetT, 0f, 1f);
		}
    }

    public void PlayOneShot(AudioClip sound) {
        PlayOneShot(sound, NGUITools.soundVolume);
    }
    
    public void PlayOneShot(AudioClip sound, float volume) {
        audio.PlayOneShot(sound, volume);
    }
    
    public void UpdateTiresSound() {
        
        float t = Mathf.Abs(carController.driftInitAngle) / carController.driftAngleMaxDelta;
        // Volume follows 1 - cos, rising slowly for small drift angles; pitch runs from 1 to 1.2.
        float volumeCurve = 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
        tiresSfx.volume = volumeCurve * NGUITools.soundVolume;
        tiresSfx.pitch = Mathf.Lerp(minTiresPitch, maxTiresPitch, t);
    }
    
    public void StartTiresSound() {
        // The clip starts silent; UpdateTiresSound raises the volume, and StopTiresSound silences
        // it without stopping playback.
        tiresSfx.volume = 0;
        tiresSfx.Play();
    }

    public void StopTiresSound() {
        tiresSfx.volume = 0;
    }

    void UpdateEngine() {
        // t closes 8% of the gap each frame, then is clamped because drifting can set targetT up
        // to 1.35.
        t = Mathf.Lerp(t, targetT, 0.08f);
        t = Mathf.Clamp01(t);
        foreach (var sfx in engineSfx) {
            EvaluateSound(sfx, t);
        }
        
        if(useTurboSound) {
			// Turbo runs from the second part's minValue to the third part's maxValue, below 1;
			// the start sound plays when turbo was silent the frame before.
			bool useTurbo = t >= engineSfx[1].minValue && t <= engineSfx[2].maxValue && t < 1f;
			if(useTurbo && turboSfx.volume < 0.001f)
				turboStartSfx.Play();
	        float minTurboPitch = 0.4f;
			float maxTurboPitch = 1.0f;
	        // Turbo pitch rises linearly from 0.4 at t = 0 to 1.0 at t = 1.
	        turboSfx.pitch = t * (maxTurboPitch - minTurboPitch) + minTurboPitch;
	        turboSfx.volume = useTurbo ? NGUITools.soundVolume * turboFactor : 0;
	        
	        if(useTurbo && !turboSfx.isPlaying)
	            turboSfx.Play();
	        
	        if(!useTurbo && turboSfx.isPlaying)
	            turboSfx.Stop();
		}
    }

    void EvaluateSound(EngineSfxPart sfx, float t) {
        if (sfx.minValue > t || sfx.maxValue < t) {
            if (sfx.sound.isPlaying) sfx.sound.Stop();
            return;
        }

        if (!sfx.sound.isPlaying) sfx.sound.Play();

        float volume = 0f;
        // Example: minValue 0.2, minFadeValue 0.3 and t 0.25 give volume 0.5.
        if (t < sfx.minFadeValue)
            volume = (t - sfx.minValue) / (sfx.minFadeValue - sfx.minValue);
        else if (t > sfx.maxFadeValue)
            volume = 1f - (t - sfx.maxFadeValue) / (sfx.maxValue - sfx.maxFadeValue);
        else
            volume = 1f;
        
        sfx.sound.volume = Mathf.Lerp(0f, 1f, volume) * NGUITools.soundVolume;
        
        // Mathf.Lerp clamps x, so pitch stays at maxPitch once t² reaches pitchReference.
        float x = Mathf.Pow(t, 2) / sfx.pitchReference;
        float pitch = Mathf.Lerp(sfx.minPitch, sfx.maxPitch, x);
        sfx.sound.pitch = pitch;
    }

    void Update() {
        UpdateEngine();

		// Tire audio starts once, on the first frame CanDrive returns true.
		if(!raceStarted && ingameController.CanDrive()) {
			raceStarted = true;
			StartTiresSound();
		}
    }

    bool NoAcceleration()
	{
		return !carController.accPressed && !carController.brakePressed && !carController.handbrakePressed;
	}
}
