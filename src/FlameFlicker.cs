using UnityEngine;

public class FlameFlicker : MonoBehaviour
{
    public Vector3 startingScale;
    public float flickerMax = 1f;
    public float flickerMin = 0.8f;
    // Start is called before the first frame update
    void Start()
    {
        startingScale = transform.localScale;
    }

    void FixedUpdate()
    {
        // Runs on the fixed timestep, so flicker rate is independent of frame rate.
        transform.localScale = startingScale * Random.Range(flickerMin, flickerMax);
    }
}
