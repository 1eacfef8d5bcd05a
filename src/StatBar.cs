/*
 * Shows a stat as an image fill. Update eases the image toward fillAmount, closing about a tenth
 * of the gap per 0.02 s frame, while FillRaw jumps to the value at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatBar : MonoBehaviour
{
    public Image image;
    public float fillAmount = 1;

    void Update()
    {
        image.fillAmount = Mathf.Lerp(image.fillAmount, fillAmount, Time.deltaTime * 5f);
    }

    public void FillRaw(float value)
    {
        fillAmount = value;
        image.fillAmount = value;
    }
}
