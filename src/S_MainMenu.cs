/*
 * Runs the title screen. A looping coroutine fades a blackout out, holds each camera point for
 * four seconds and fades back in before moving on. PlayGame fades to black and loads build scene
 * 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class S_MainMenu : MonoBehaviour
{
    public CanvasGroup blackoutCanvasGroup;

    public Transform[] cameraPositions;
    public Transform cameraTransform;
    public int cameraPositionIndex;
    private void Start()
    {
        StartCoroutine(Coroutine_MainMenu());
    }

    IEnumerator Coroutine_MainMenu()
    {
        // Starts fully black so the first view is revealed by the fade.
        blackoutCanvasGroup.alpha = 1;
        blackoutCanvasGroup.interactable = false;
        cameraTransform.position = cameraPositions[0].position;
        cameraTransform.forward = cameraPositions[0].forward;
        while (true)
        {
            yield return StartCoroutine(FadeOutBlackOut(0.5f));
            yield return new WaitForSeconds(4);
            yield return StartCoroutine(FadeInBlackOut(0.5f));
            cameraPositionIndex++;
            // Wraps around; e.g. with three points, index 2 becomes 3 and resets to 0.
            if (cameraPositionIndex >= cameraPositions.Length)
            {
                cameraPositionIndex = 0;
            }
            cameraTransform.position = cameraPositions[cameraPositionIndex].position;
            cameraTransform.forward = cameraPositions[cameraPositionIndex].forward;

        }



    }

    IEnumerator FadeInBlackOut(float speed)
    {
        blackoutCanvasGroup.interactable = false;
        // Alpha rises by speed per second, so speed 0.5 takes about two seconds from 0 to 1, and
        // speed 1.5 about two thirds of a second.
        while (blackoutCanvasGroup.alpha < 1)
        {
            blackoutCanvasGroup.alpha += speed * Time.deltaTime;
            yield return null;
        }

    }

    IEnumerator FadeOutBlackOut(float speed)
    {
        while (blackoutCanvasGroup.alpha > 0)
        {
            blackoutCanvasGroup.alpha -= speed * Time.deltaTime;
            yield return null;
        }
        // The group becomes interactable only once it is fully transparent.
        blackoutCanvasGroup.interactable = true;

    }


    public void PlayGame()
    {
        // Stops the camera loop and any fade in progress so they cannot fight the transition.
        StopAllCoroutines();
        // As the last sibling it draws on top of the other UI, covering the menu.
        blackoutCanvasGroup.transform.SetAsLastSibling();
        StartCoroutine(Coroutine_NewGame());
    }

    IEnumerator Coroutine_NewGame()
    {

        yield return StartCoroutine(FadeInBlackOut(1.5f));
        yield return new WaitForSeconds(0.1f);
        SceneManager.LoadScene(1);

    }

    public void Button_Fensabex_Sketchfab()
    {
        Application.OpenURL("https://sketchfab.com/example-modeler");
    }
    public void Button_Fensabex_YT()
    {
        Application.OpenURL("https://www.youtube.com/@example-modeler");
    }
    public void Button_Zenvovo_Github()
    {
        Application.OpenURL("https://github.com/example-coder");
    }
    public void Button_Zenvovo_YT()
    {
        Application.OpenURL("https://www.youtube.com/@example-coder");
    }
}
