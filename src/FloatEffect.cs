/*
 * Bobs an object 0.1 units up and down around its start point. It also adds a random jitter whose
 * length only changes through AddShake calls.
 */
using UnityEngine;

public class FloatEffect : MonoBehaviour
{
    private float frequency = 3f;
    private float phase;
    private Vector3 spawnPosition;
    private float shakeFactor;
    // Start is called before the first frame update
    void Start()
    {
        spawnPosition = transform.position;
    }

    public void AddShake (float shake)
    {
        shakeFactor += shake;
    }

    // Update is called once per frame
    void Update()
    {
        phase += frequency * Time.deltaTime;

        float phasePos = Mathf.Sin(phase) * 0.1f;
        Vector3 phaseMoved = spawnPosition + (Vector3.up * phasePos);

        // A random direction scaled to length shakeFactor; while shakeFactor is 0 there is no
        // jitter.
        Vector3 screenShake = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized * shakeFactor;

        transform.position = phaseMoved + screenShake;
    }
}
