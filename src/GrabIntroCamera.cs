using UnityEngine;

public class GrabIntroCamera : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// LateUpdate so this overrides any camera movement made during Update.
    /// </summary>
    private void LateUpdate()
    {
        Camera.main.transform.position = transform.position;
        Camera.main.transform.rotation = transform.rotation;
    }
}
