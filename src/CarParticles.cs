/*
 * Drives a drift particle effect each frame from the score calculator's drift multiplier and the
 * parent car's velocity.
 */
using UnityEngine;

public class CarParticles : MonoBehaviour 
{
	private ParticleSystem particles;
	public float maxEmissionRate = 100f;
	public float minEmissionRate;
	public Color[] colors;
	private ScoreCalculator scoreCalculator;
	private Rigidbody carRigidbody;
	
	private void Start ()
	{
		particles = GetComponent<ParticleSystem>();
		scoreCalculator = Utils.FindSceneObject<ScoreCalculator>();
		carRigidbody = transform.parent.GetComponent<Rigidbody>();
	}
	
	private void Update ()
	{
		int driftLenMul = scoreCalculator.driftLengthCoeff;
		
		// Multiplier 1 gives minEmissionRate, 4 gives maxEmissionRate and 2 a third of the way
		// between; emission is zero while no points are being calculated.
		float t = Mathf.InverseLerp(1, 4, driftLenMul);
		particles.emissionRate = scoreCalculator.IsCalculatingPoints() ? Mathf.Lerp(minEmissionRate, maxEmissionRate, t) : 0;
		
		particles.startColor = colors[driftLenMul - 1];
		
		Vector3 carVelocity = carRigidbody.velocity;
		// Below 5 units per second the particles lean toward trailing behind the car's facing; at
		// 5 or more they trail opposite its velocity.
		float _t = Mathf.Clamp01(Mathf.InverseLerp(0, 5, carVelocity.magnitude));
		Vector3 particleForward = -Vector3.Lerp(carRigidbody.transform.forward, carVelocity, _t);
		transform.LookAt(transform.position + particleForward);
	}
}
