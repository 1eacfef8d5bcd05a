/*
 * Each click of the parent button starts a countdown of coolDown × CD_multiplier seconds, making
 * the button non-interactable until Update has counted the time away.
 */
using UnityEngine;
using UnityEngine.UI;

// Cooldown overlay on a child of an ability's button; its Image fill runs from 1 to 0.
public class btnCd : MonoBehaviour
{
    public float coolDown = 60;
    public float CD_multiplier = 1;

    Button button;
    Image image;
    float duration;
    float left;

    void Awake()
    {
        // The Button may sit on this object or on a parent, but the Image must already be on this
        // object when Awake runs.
        button = GetComponentInParent<Button>();
        image = GetComponent<Image>();
        image.fillAmount = 0;
        button.onClick.AddListener(OnClick);
    }

    void OnClick()
    {
        duration = coolDown * CD_multiplier;
        left = duration;
        // A zero or negative duration starts no cooldown, and the button stays clickable.
        if (left > 0)
        {
            button.interactable = false;
            image.fillAmount = 1;
        }
    }

    void Update()
    {
        if (left > 0)
        {
            left -= Time.deltaTime;
            // With a duration of 10, after 4 s the fill is 0.6; Max keeps the last step from going
            // below 0.
            image.fillAmount = Mathf.Max(left, 0) / duration;
            if (left <= 0)
                button.interactable = true;
        }
    }
}
