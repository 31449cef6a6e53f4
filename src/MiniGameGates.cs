using UnityEngine;

public class MiniGameGates : MonoBehaviour
{
    public enum HitSide {Positive, Negative, Both}
    public HitSide hitSide = HitSide.Negative;
    public float scoreFactor = 1f;

    private DistanceCounter distCounter;
    
    void Start () {
        if (this.distCounter == null) {
            this.distCounter = Utils.FindSceneObject<DistanceCounter>();
		}
    }

    void OnTriggerExit(Collider collider) {
        // The check is on the object name "Car", not a tag.
        if (collider.gameObject.name != "Car") return;

        // The car's z in the gate's own space: the gate itself is at 0 there.
        float selfPosition = 0;
        float colliderPosition = this.transform.InverseTransformPoint(collider.transform.position).z;
        
        // Collision from negative side
        if (this.hitSide == HitSide.Negative && colliderPosition > selfPosition) {
            // A factor set by a gate stays in effect until another gate overwrites it.
            this.distCounter.SetScoreFactor(this.scoreFactor);
        }
        // Collision from positive side
        else if (this.hitSide == HitSide.Positive && colliderPosition < selfPosition) {
            this.distCounter.SetScoreFactor(this.scoreFactor);
        }
        // Collision from both sides
        else if (this.hitSide == HitSide.Both) {
            this.distCounter.SetScoreFactor(this.scoreFactor);
        }
    }
}
