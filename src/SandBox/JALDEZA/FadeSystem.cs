/*
 * Lowers the image's alpha from 1 to 0 in a coroutine that steps once per frame over fadeTime. The
 * static FadeIn goes through the instance set by the latest Awake, so a FadeSystem must have woken
 * before FadeIn is called.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Sandbox.JALDEZA
{
    /// <summary>
    /// Fades the full-screen image from opaque to clear over fadeTime seconds.
    /// </summary>
    public class FadeSystem : MonoBehaviour
    {
        public Image fadeImage;
        public float fadeTime = 1;

        private static FadeSystem instance;

        void Awake()
        {
            instance = this;
        }

        public static void FadeIn()
        {
            instance.StartCoroutine(instance.Fade());
        }

        private IEnumerator Fade()
        {
            float t = 0;
            // With fadeTime 0 or below the loop never runs, so alpha drops straight to 0 and the
            // division is never reached.
            while (t < fadeTime)
            {
                SetAlpha(1 - t / fadeTime);
                yield return null;
                t += Time.deltaTime;
            }
            SetAlpha(0);
        }

        private void SetAlpha(float alpha)
        {
            Color actColor = fadeImage.color;
            actColor.a = alpha;
            fadeImage.color = actColor;
        }
    }
}
