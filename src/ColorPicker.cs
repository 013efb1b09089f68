using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Holds the picked colour in Result. SetColor stores a colour and tells the listeners wired to
/// onValueChanged, which read Result back from the picker.
/// </summary>
public class ColorPicker : MonoBehaviour {
	public Color Result = Color.white;
	public UnityEvent onValueChanged = new UnityEvent();

	public void SetColor(Color c) {
		Result = c;
		onValueChanged.Invoke();
	}

	public Color PUBLIC_GetColor() {
		return Result;
	}
}
