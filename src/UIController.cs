/*
 * Scene-wide UI reached through Instance. ShowProgress shows the progress bar with an icon and
 * fill and sets when Update should hide it. SetControlButtons shows or hides all control buttons
 * together, FadeTo runs a single colour fade on the fade image as a coroutine, and UpdateRecords
 * writes three counters as text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    public static UIController Instance { get; private set; }

    public GameObject progressBar;
    public Image progressIcon;
    public Image progressFill;
    public List<GameObject> controlButtons;
    public Image fadeImage;
    public Text metersText;
    public Text killsText;
    public Text alliesText;

    float hideTime;
    Coroutine fading;

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        // Checks activeSelf, so a bar hidden only through an inactive parent still counts as
        // shown.
        if (progressBar.activeSelf && Time.time >= hideTime)
            progressBar.SetActive(false);
    }

    public void ResetProgressBar(Sprite icon, float progress)
    {
        ShowProgress(icon, progress);
    }

    public void ShowProgress(Sprite icon, float progress, float hideDelay = 1, bool hideWhenFull = true)
    {
        progressBar.SetActive(true);
        progressIcon.sprite = icon;
        progressFill.fillAmount = progress;
        // A full bar with hideWhenFull hides on the next Update; a fill of 0.5 with the default
        // delay stays up 1 s.
        hideTime = hideWhenFull && progress >= 1 ? Time.time : Time.time + hideDelay;
    }

    public void SetControlButtons(bool isOn)
    {
        foreach (var go in controlButtons)
            go.SetActive(isOn);
    }

    public void FadeTo(Color color, float seconds)
    {
        // Only one fade runs at a time; the new fade starts from whatever colour the stopped one
        // had reached.
        if (fading != null)
            StopCoroutine(fading);
        fading = StartCoroutine(Fade(color, seconds));
    }

    IEnumerator Fade(Color color, float seconds)
    {
        Color from = fadeImage.color;
        // If seconds is 0 the loop never runs and the colour is set at once.
        for (float t = 0; t < seconds; t += Time.deltaTime)
        {
            fadeImage.color = Color.Lerp(from, color, t / seconds);
            yield return null;
        }
        // Sets the exact target, since the last t/seconds inside the loop stays below 1.
        fadeImage.color = color;
    }

    public void UpdateRecords(int meters, int kills, int allies)
    {
        metersText.text = meters.ToString();
        killsText.text = kills.ToString();
        alliesText.text = allies.ToString();
    }
}
