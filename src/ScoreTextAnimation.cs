/*
 * Run records the current position and a target 5 units above it. Update then eases y toward the
 * target as t grows by half the frame time. Once t passes 0.4, after about 0.8 seconds, the object
 * is destroyed before reaching the target.
 */
using UnityEngine;

public class ScoreTextAnimation : MonoBehaviour
{
    Vector3 target;
    Vector3 start;
    float t;
    internal bool animationRunning = false;

    public void Run()
    {
        start = transform.position;
        target = transform.position + new Vector3(0, 5, 0);

        animationRunning = true;
    }
    void Update()
    {
        if (animationRunning)
        {
            UpdateAnimation();
        }
    }

    void UpdateAnimation()
    {
        transform.position = new Vector3(transform.position.x, Mathf.SmoothStep(start.y, target.y, Mathf.Clamp01(t)), transform.position.z);
        t += Time.deltaTime * 0.5f;
        if(t > 0.4f)
        {
            Destroy(gameObject);
        }
    }
}
