using UnityEngine;

public class Billboard : MonoBehaviour
{
    private Vector3 startingRotation;
    // Start is called before the first frame update
    void Start()
    {
        startingRotation = transform.rotation.eulerAngles;
    }

    // Update is called once per frame
    void Update()
    {
        // Points back toward the camera; flattened to the xz plane so the sprite stays upright
        // instead of tilting with camera pitch.
        Vector3 direction = Camera.main.transform.forward * -1;
        // project on to xz plane
        direction = Vector3.ProjectOnPlane(direction, Vector3.up).normalized;

        Debug.DrawLine(transform.position, transform.position + direction, Color.green, 0.1f);
        transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
        // Extra 90 degree yaw because the sprite's visible face is along its local x axis, not z.
        transform.Rotate(Vector3.up, 90f);
    }
}
