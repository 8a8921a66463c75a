/*
 * Plays the ending as one coroutine. It waits for the screen to fade in, shakes the FloatEffect
 * object for two seconds and fires four short flashes. It then hides that object, fades to black,
 * shows two message objects in turn, and waits with no time limit for R to return to the main
 * menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndCutscene : MonoBehaviour
{
    private SceneUI _UI;
    private FloatEffect _float;
    public GameObject seeYou;
    public GameObject creditsObject;
    // Start is called before the first frame update
    void Start()
    {
        _UI = FindObjectOfType<SceneUI>();
        _float = FindObjectOfType<FloatEffect>();
        seeYou.SetActive(false);
        creditsObject.SetActive(false);

        StartCoroutine(Ending());
    }

    private IEnumerator Ending()
    {
        // The callback clears the flag, so the loop below resumes only once the fade reports that
        // it is done.
        bool waitForFade = true;
        _UI.FadeToTransparent(() => { waitForFade = false; }, 1);
        while (waitForFade)
        {
            yield return null;
        }

        float shakeTime = 2f;
        while(shakeTime > 0)
        {
            shakeTime -= Time.deltaTime;
            // The shake grows by half a unit per second, so after two seconds the offset is about
            // 1 unit.
            _float.AddShake(Time.deltaTime * 0.5f);
            yield return null;
        }

        _UI.FlashToTransparent(null, 0.5f);
        yield return new WaitForSeconds(1f);
        _UI.FlashToTransparent(null, 0.5f);
        yield return new WaitForSeconds(0.7f);
        _UI.FlashToTransparent(null, 0.5f);
        yield return new WaitForSeconds(0.6f);
        _UI.FlashToTransparent(null, 0.5f);

        _float.gameObject.SetActive(false);

        yield return new WaitForSeconds(1.5f);
        _UI.FadeToBlack(null, 2);

        yield return new WaitForSeconds(2f);
        seeYou.SetActive(true);

        yield return new WaitForSeconds(2f);
        creditsObject.SetActive(true);

        while (true)
        {
            yield return null;
            if (Input.GetKeyDown(KeyCode.R))
            {
                SceneManager.LoadScene("MainMenu");
            }
        }
    }

    void Update()
    {

    }
}
