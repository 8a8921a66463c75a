/*
 * Runs the intro as a timed coroutine. Starting from a black screen, it shows three captions, each
 * faded in and out through SceneUI while the Animator plays a camera shot. It switches on the
 * altar light for the last shot, then loads the game scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroCutscene : MonoBehaviour
{
    public Camera _introCamera;
    private SceneUI _sceneUI;
    public GameObject _altarlight;
    private Animator _animator;
    private void Awake()
    {
        _sceneUI = FindObjectOfType<SceneUI>();
        // Blacking out in Awake covers the first frame, before Start begins the sequence.
        _sceneUI.FullBlack();
        _animator = GetComponent<Animator>();
        _altarlight.SetActive(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        _introCamera.gameObject.SetActive(true);
        StartCoroutine(IntroSeq());
    }

    private IEnumerator IntroSeq()
    {
        // Animator speed 0 freezes the first shot during the two black seconds.
        _animator.speed = 0;
        bool waitForFade = true;
        _sceneUI.FullBlack();
        yield return new WaitForSeconds(2f);
        // stage one

        _animator.speed = 1;
        _sceneUI.SetMessage("His spirit...\nNo longer contained...");
        _sceneUI.FadeToTransparent(() => { waitForFade = false; }, 3);
        // This stage waits a fixed 3.2 seconds instead of on the flag, just past the end of the
        // 3-second fade.
        yield return new WaitForSeconds(3.2f);

        waitForFade = true;
        _sceneUI.FadeToBlack(() => { waitForFade = false; }, 3);
        while(waitForFade)
        {
            yield return null;
        }

        _sceneUI.SetMessage("His vessel broken...");
        _animator.Play("SecondShot");
        waitForFade = true;
        _sceneUI.FadeToTransparent(() => { waitForFade = false; }, 1);
        // The shot is held still until the fade-in reports that it is done.
        _animator.speed = 0;
        while (waitForFade)
        {
            yield return null;
        }
        _animator.speed = 1;
        yield return new WaitForSeconds(2f);

        waitForFade = true;
        _sceneUI.FadeToBlack(() => { waitForFade = false; }, 2);
        while (waitForFade)
        {
            yield return null;
        }

        // stage two

        _sceneUI.SetMessage("Repair it!\nBanish him!");
        _animator.Play("ThirdShot");
        _altarlight.SetActive(true);
        _animator.speed = 0.4f;
        yield return new WaitForSeconds(1f);
        // waitForFade is already false here and this stage uses fixed waits, so the callback does
        // not affect the flow.
        _sceneUI.FadeToTransparent(() => { waitForFade = false; }, 1);
        yield return new WaitForSeconds(4f);

        waitForFade = true;
        _sceneUI.FadeToBlack(() => { waitForFade = false; }, 2);
        while (waitForFade)
        {
            yield return null;
        }

        ReturnControl();
    }

    public void ReturnControl()
    {
        SceneManager.LoadScene("GameScene");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
