/*
 * Scrolls the renderer's main texture by setting its offset from total elapsed time times each
 * speed, so the offset is absolute rather than accumulated.
 */
using UnityEngine;

public class ScrollTexture : MonoBehaviour
{
    public float horizontalScrollSpeed = 5.0f;
    public float verticalScrollSpeed = 5.0f;
    // Start is called before the first frame update
    void Start()
    {
    }

    void FixedUpdate()
    {
        float yScroll = Time.time * verticalScrollSpeed;
        float xScroll = Time.time * horizontalScrollSpeed;
        GetComponent<Renderer>().material.mainTextureOffset = new Vector2(xScroll, yScroll);
    }
}
