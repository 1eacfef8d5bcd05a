/*
 * Applies one of the shared styles from the scene's TextStylesBase to a Text. It sets the size and
 * colour, and it adds, updates or removes a shadow and an outline to match the style. Styles are
 * picked by the integer value of type, so the order of the styles array must follow TextStyleType.
 * The component also runs in edit mode, and with isTest on it reapplies the style every frame so
 * changes show at once.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable] public class TStyle {
	public TextStyleType type;
	public Color textColor;
	public int textSize;
	public Vector2 shadowOffset;
	public Vector2 outlineOffset;
	public bool useShadow = true;
	public Color shadowColor = Color.grey;

	public bool useOutline = true;
	public Color outlineColor = Color.grey;

	
}

public class TextStylesBase : MonoBehaviour {
	public TStyle[] styles;
		
}

[ExecuteInEditMode]
public class TextStyle : MonoBehaviour {

	public TextStyleType type;
	public bool isTest;

	private Text text;
	private Shadow shadow;
	private Outline outline;
	private TextStylesBase styleBase;
	private TStyle style;

	private void Awake () {
		text = GetComponent<Text> ();
		styleBase = FindObjectOfType<TextStylesBase> ();
		ApplyParams ();
	}

	private void ApplyParams () {
		// With no TextStylesBase in the scene, the text keeps its own settings.
		if (styleBase == null)
			return;
		style = styleBase.styles [(int)type];
		text.fontSize = style.textSize;
		text.color = style.textColor;

		// An Outline is a Shadow too, so only a plain Shadow counts as the shadow.
		shadow = System.Array.Find (GetComponents<Shadow> (), s => s.GetType () == typeof (Shadow));
		if (style.useShadow) {
			if (shadow == null)
				shadow = gameObject.AddComponent<Shadow> ();
			shadow.effectColor = style.shadowColor;
			shadow.effectDistance = style.shadowOffset;
		} else if (shadow != null) {
			DestroyImmediate (shadow);
		}

		outline = GetComponent<Outline> ();
		if (style.useOutline) {
			if (outline == null)
				outline = gameObject.AddComponent<Outline> ();
			outline.effectColor = style.outlineColor;
			outline.effectDistance = style.outlineOffset;
		} else if (outline != null) {
			DestroyImmediate (outline);
		}
	}

	private void Update () {
		if (isTest) {
			ApplyParams ();
		}
	}

}
