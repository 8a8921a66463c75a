using UnityEngine;

public class CandleBob : MonoBehaviour
{
    public float amplitude = 0.5f; // The amplitude (height) of the sine wave
    public float frequency = 1f; // The frequency (speed) of the sine wave
    public bool candleFloats = true; // All candles float, but ones held by statues do not
    public float phase; // The phase offset of the wave
    public Vector3 startingPosition; // The starting position of the object

    // Start is called before the first frame update
    void Start()
    {
        // Assign a random frequency between -1 and 1
        frequency = Random.Range(-1f, 1f);
        // Bob is relative to the world position at Start, so moving the object later gets undone
        // each frame.
        startingPosition = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // Held candles skip the bob and keep whatever position their parent gives them.
        if (candleFloats)
        {
            phase += frequency * Time.deltaTime;

            float currentPositionOffset = Mathf.Sin(phase) * amplitude;
            transform.position = startingPosition + (Vector3.up * currentPositionOffset);
        }
    }
}
