/*
 * Moves a float linearly toward a target at speed units per second, snapping onto the target when
 * a step would overshoot so that finished can use exact equality. Callers set target and call one
 * Update overload per frame, and smoothValue returns value eased through SmoothStep between 0 and
 * 1.
 */
using UnityEngine;

public class Blend
{
	private float value_;
	private float target_;
	private float speed_;
	private float lastUpdateRealTime = 0f;

	public Blend (float speed, float value)
	{
		this.value_ = value;
		this.target_ = value;
		this.speed_ = speed;
		lastUpdateRealTime = Time.realtimeSinceStartup;
	}

	public float target {
		get { return target_; }
		set { this.target_ = value; }
	}

	public float speed {
		get { return speed_; }
		set {
			speed_ = value;
			if (speed_ <= 0.0f) {
				Debug.LogError ("Speed (" + speed_ + ") must be positive");
			}
		}
	}

	public float value {
		get { return value_; }
		set { this.value_ = value; }
	}

	public float smoothValue {
		get { return Mathf.SmoothStep (0.0f, 1.0f, value_); }
	}

	public bool finished {
		get { return value_ == target_; }
	}

	public void Update (float deltaTime)
	{
		if (value_ < target_) {
			value_ += speed_ * deltaTime;
			if (value_ > target_) {
				value_ = target_;
			}
		} else if (value_ > target_) {
			value_ -= speed_ * deltaTime;
			if (value_ < target_) {
				value_ = target_;
			}
		}
	}

	public void Update ()
	{
		Update(Time.deltaTime);
	}

	public void UpdateRealtime ()
	{
		// This is the real time since construction or the previous call, which keeps advancing
		// when Time.timeScale is zero.
		float deltaTime = Time.realtimeSinceStartup - lastUpdateRealTime;
		lastUpdateRealTime = Time.realtimeSinceStartup;
		Update (deltaTime);
	}
}
