/*
 * Fades this object's Image out over two seconds while the touch control at a fixed scene path
 * stays hidden, then shows the touch control and deactivates the fade object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class Fade : MonoBehaviour
{
    Transform touch;
    void Start()
    {
        touch = GameObject.Find("Root/Canvas/Panel/UiItemPanel/EasyTouch").transform;
        touch.gameObject.SetActive(false);
        StartCoroutine(FadeHide());
    }
    public IEnumerator FadeHide()
    {
        float fadeTime = 2f;
        Image fadeImage = transform.GetComponent<Image>();
        float fadeSpeed = fadeImage.color.a / fadeTime;
        while (fadeTime>0)
        {
            // Alpha is taken before the decrement and falls linearly. With a starting alpha of 1,
            // it is 0.75 when fadeTime is 1.5.
            float a = fadeTime * fadeSpeed;
            fadeTime -= Time.deltaTime;
            fadeImage.color = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, a);
            yield return null;
        }

        touch.gameObject.SetActive(true);
        gameObject.SetActive(false);
    }
}
