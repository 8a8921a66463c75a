using UnityEngine;

public class ObjectRotate : MonoBehaviour
{
    public float speed = 20;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Rotates about all three axes equally, speed degrees per second each.
        transform.Rotate(Vector3.one * Time.deltaTime * speed);
    }
}
