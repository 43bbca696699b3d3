/*
 * Fades in on start, then any key press switches to the menu scene.
 */
using Sandbox.JALDEZA;
using UnityEngine;

public class TutorialSystem : MonoBehaviour
{
    void Start()
    {
        FadeSystem.FadeIn();
    }

    void Update()
    {
        if (Input.anyKeyDown)
        {
            GameManager.instance.SwitchScene("MenuScene");
        }
    }
}
