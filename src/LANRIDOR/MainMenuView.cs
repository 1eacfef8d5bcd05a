/*
 * When showTopPanel is off at Awake, removes the PanelTop object and sets PanelMain's local
 * position and size delta to zero.
 */
using UnityEngine;

namespace LANRIDOR
{

public class MainMenuView : MonoBehaviour {
	public bool showTopPanel;

	void Awake()
	{
		if (!showTopPanel)
        {
			Destroy(GameObject.Find("PanelTop"));
			GameObject.Find("PanelMain").GetComponent<RectTransform>().localPosition = Vector3.zero;
			GameObject.Find("PanelMain").GetComponent<RectTransform>().sizeDelta = Vector2.zero;
		}
	}
}
}
