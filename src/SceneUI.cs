/*
 * Shows a full-screen overlay image and a centered text label, starting with the text hidden and
 * the overlay opaque black. Fades and flashes run as coroutines that set the overlay's alpha from
 * the time elapsed since they started. Only one runs at a time: fadeRoutine blocks new requests
 * while set and is cleared when the coroutine ends. A request made meanwhile is dropped, and its
 * callback never fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SceneUI : MonoBehaviour
{
    public GameObject fadeToBlack;
    public Coroutine fadeRoutine;
    public TextMeshProUGUI centerMessage;

    // Start is called before the first frame update
    void Start()
    {
        HideMessage();
        FullBlack();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public delegate void OnFadeComplete();

    public void FadeToBlack(OnFadeComplete onComplete, float totalTime)
    {
        // If another fade or flash is still running, this call does nothing and onComplete is
        // never called.
        if (fadeRoutine == null)
            fadeRoutine = StartCoroutine(DoFade(0f, 1f, totalTime, onComplete));
    }

    public void SetMessage(string msg)
    {
        centerMessage.gameObject.SetActive(true);
        centerMessage.text = msg;
    }

    public void HideMessage()
    {
        centerMessage.gameObject.SetActive(false);
    }

    public void FullBlack()
    {
        fadeToBlack.SetActive(true);
        // Restores full opacity, overwriting whatever alpha a previous fade left behind.
        fadeToBlack.GetComponent<Image>().color = Color.black;
    }

    public void FadeToTransparent(OnFadeComplete onComplete, float totalTime)
    {
        // Wraps the caller's callback so the overlay is deactivated once it is clear, before
        // onComplete runs.
        OnFadeComplete hide = delegate()
        {
            fadeToBlack.SetActive(false);
            if (onComplete != null)
                onComplete();
        };

        if (fadeRoutine == null)
            fadeRoutine = StartCoroutine(DoFade(1f, 0f, totalTime, hide));
    }

    public void FlashToTransparent(OnFadeComplete onComplete, float totalTime)
    {
        OnFadeComplete hide = delegate ()
        {
            fadeToBlack.SetActive(false);
            if (onComplete != null)
                onComplete();
        };

        if (fadeRoutine == null)
            fadeRoutine = StartCoroutine(DoFlash(1f, 0f, totalTime, hide));
    }

    IEnumerator DoFade(float from, float to, float totalTime, OnFadeComplete onComplete)
    {
        fadeToBlack.SetActive(true);
        Image fade = fadeToBlack.GetComponent<Image>();

        // For example, with totalTime 2, after 0.5 s a fade from 1 to 0 sets alpha 0.75.
        float elapsed = 0;

        do
        {
            elapsed += Time.deltaTime;
            // Each frame sets the overlay to black, also after a flash has left it white.
            Color c = Color.black;
            c.a = Mathf.Lerp(from, to, Mathf.Clamp(elapsed / totalTime, 0f, 1f));
            fade.color = c;

            // Tested after the color is set, so the last frame always applies the clamped ratio 1
            // and lands exactly on 'to'.
            if (elapsed >= totalTime)
                break;

            yield return null;
        } while (true);

        // Cleared before the callback runs, so a callback can start the next fade instead of being
        // ignored.
        fadeRoutine = null;

        if (onComplete != null)
            onComplete();
    }

    IEnumerator DoFlash(float from, float to, float totalTime, OnFadeComplete onComplete)
    {
        fadeToBlack.SetActive(true);
        Image fade = fadeToBlack.GetComponent<Image>();

        float elapsed = 0;

        do
        {
            elapsed += Time.deltaTime;
            // White instead of black, so a flash fades from opaque white to clear.
            Color c = Color.white;
            c.a = Mathf.Lerp(from, to, Mathf.Clamp(elapsed / totalTime, 0f, 1f));
            fade.color = c;

            if (elapsed >= totalTime)
                break;

            yield return null;
        } while (true);

        fadeRoutine = null;

        if (onComplete != null)
            onComplete();
    }
}
