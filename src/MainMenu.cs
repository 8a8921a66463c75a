/*
 * Fades in the menu art, then its text, and loads the intro scene on the first key press after
 * that. Meanwhile the cursor is hidden and locked every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class MainMenu : MonoBehaviour
{
    public Image imageArt;
    public TextMeshProUGUI text;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(MenuLogic());
    }

    IEnumerator MenuLogic()
    {
        float alpha = 0;

        Color textCol = text.color;
        textCol.a = 0;
        text.color = textCol;

        Color startColor = imageArt.color;
        startColor.a = 0;

        // fade in image
        alpha = 0;
        while (true)
        {
            // At 0.4 alpha per second, the art is fully opaque after 2.5 seconds.
            alpha += Time.deltaTime * 0.4f;
            startColor.a = alpha;
            imageArt.color = startColor;
            // Alpha can overshoot 1 by one frame's step before the loop ends.
            if (alpha >= 1)
            {
                break;
            }
            yield return null;
        }

        // fade in text
        startColor = text.color;
        alpha = 0;
        while (true)
        {
            // Text fades at 1 alpha per second, so it is opaque after about one second.
            alpha += Time.deltaTime;
            startColor.a = alpha;
            text.color = startColor;
            if (alpha >= 1)
            {
                break;
            }
            yield return null;
        }

        Debug.Log("ready");
        // start game on pressing any key
        while (true)
        {
            // Key presses only count once both fades have finished, because this loop starts only
            // then.
            if (Input.anyKeyDown)
            {
                SceneManager.LoadScene("IntroCutscene");
            }

            yield return null;
        }

    }

    // Update is called once per frame
    void Update()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }
}
