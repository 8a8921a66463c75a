/*
 * Shrinks the player one stage at a time. MessageShrink turns the camera toward the given
 * Transform and starts DoShrink, which lowers move speed and lerps the root scale to the next
 * stage. Stepping past the last stage sends MessageDie instead. shrinkEffect keeps one shrink
 * running at a time, and SceneReset returns to stage 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(PlayerController))]
public class Shrink : MonoBehaviour
{
    Coroutine shrinkEffect;
    /// <summary>
    /// Index 0 is full size. A shrink that steps from stage 3 to index 4 kills the player.
    /// </summary>
    float[] targetScales = new float[] {1.0f, 0.7f, 0.4f, 0.3f};
    float[] targetMoveFactors = new float[] { 1.0f, 0.7f, 0.7f, 0.6f };
    private bool isDead;
    private int currentScale = 0;

    PlayerController _controller;

    // Start is called before the first frame update
    void Start()
    {
        _controller = GetComponent<PlayerController>();
    }

    public void SceneReset()
    {
        Debug.Log("shrink was reset");
        currentScale = 0;
        // A death ends DoShrink inside the StartCoroutine call, which then stores its Coroutine here.
        shrinkEffect = null;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void MessageShrink(object arg)
    {
        if (isDead) return;
        Debug.Log("Shrinking!");
        if (shrinkEffect == null)
        {
            Transform currentTransform = (Transform) arg;
            // If the target is destroyed, the delegate clears the override and returns a point
            // just ahead of the camera, so that frame's turn is effectively zero.
            _controller.lookOverride = delegate
            {
                if (currentTransform == null)
                {
                    _controller.lookOverride = null;
                    return Camera.main.transform.position + Camera.main.transform.forward;
                }
                return currentTransform.position;
            };
            shrinkEffect = StartCoroutine(DoShrink());
        }
    }

    IEnumerator DoShrink()
    {
        if (currentScale >= targetScales.Length) yield break;

        Debug.Log("Shrinking...");
        
        float alpha = 0;
        float speed = 1.0f;
        float previous = targetScales[currentScale];
        // Example: at stage 3, previous is 0.3 and currentScale becomes 4, which reaches the death
        // branch.
        currentScale++;

        if (currentScale >= targetScales.Length)
        {
            Debug.Log("You're dead!");
            SendMessage("MessageDie");
            shrinkEffect = null;
            _controller.lookOverride = null;
            yield break;
        }

        float next = targetScales[currentScale];

        // Speed changes at once, while the scale eases over about one second at speed 1.
        _controller.currentMoveSpeed = _controller.baseMoveSpeed * targetMoveFactors[currentScale];

        while(alpha < 1.0f)
        {
            alpha = Mathf.Clamp(alpha + speed * Time.deltaTime, 0.0f, 1.0f);
            // Scaling transform.root shrinks the whole hierarchy, camera anchors included.
            transform.root.localScale = Vector3.one * Mathf.Lerp(previous, next, alpha);
            yield return null;
        }

        shrinkEffect = null;
        _controller.lookOverride = null;
        yield return null;
    }
}
