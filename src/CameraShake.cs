using UnityEngine;

/// <summary>
/// Empty component; shake is applied through FloatEffect.AddShake.
/// </summary>
public class CameraShake : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
