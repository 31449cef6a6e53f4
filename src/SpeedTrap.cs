/*
 * Records the best normalized speed of the object named Car entering this trigger and shows it on
 * a text mesh, switching its colour from startColor to endColor. hitSide chooses from which side
 * of the trap's local z the car's current speed counts; from the other side the stored maximum is
 * used instead.
 */
using UnityEngine;

public class SpeedTrap : MonoBehaviour
{
    public TextMesh scoreText;
    internal float maxSpeed = 0;
    public CarWheelControl car;
    public enum HitSide { Positive, Negative, Both };
    public HitSide hitSide = HitSide.Negative;
    public Color startColor;
    public Color endColor;
    public string miniGameTitle = "Donut";

    void Awake()
    {
        if (car == null)
        {
            car = Utils.FindSceneObject<CarWheelControl>();
        }

        MeshRenderer mr = scoreText.gameObject.GetComponent<MeshRenderer>();
        if (mr != null)
        {
            mr.material.SetColor("_Color", startColor);
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.name != "Car")
        {
            return;
        }

        // The car's z in the trap's own space: the trap itself is at 0 there.
        float triggerPosition = 0;
        float colliderPosition = transform.InverseTransformPoint(collider.transform.position).z;
        float speed = maxSpeed;
        // Negative counts entries from behind the trap along its z axis, Positive from in front,
        // Both from either side.
        if (hitSide == HitSide.Negative && colliderPosition < triggerPosition)
        {
            speed = collider.rigidbody.velocity.magnitude;
        }
        else if (hitSide == HitSide.Positive && colliderPosition > triggerPosition)
        {
            speed = collider.rigidbody.velocity.magnitude;
        }
        else if (hitSide == HitSide.Both)
        {
            speed = collider.rigidbody.velocity.magnitude;
        }

        // Divided by the car's top speed, so full speed is 1; the text shows ten times this, so 30
        // out of a top speed of 40 shows 7.5.
        speed /= car.maxSpeed;

        if (speed > maxSpeed)
        {
            maxSpeed = speed;
        }
       
        // While no speed has been recorded, the text and colour are left unchanged.
        if (maxSpeed > 0)
        {
            // An empty title leaves the text as it is, but the colour still switches.
            if (miniGameTitle != string.Empty)
            {
                scoreText.text = miniGameTitle + ": " + (maxSpeed*10).ToString();
            }
            MeshRenderer mr = scoreText.gameObject.GetComponent<MeshRenderer>();
            mr.material.SetColor("_Color", endColor);
        }
    }
}
