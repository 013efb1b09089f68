/*
 * Only holds a public reference to a ColorPicker; no behavior.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class VRColorpicker : MonoBehaviour {
	public ColorPicker myColorPicker;
}
