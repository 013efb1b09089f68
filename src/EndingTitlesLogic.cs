/*
 * Scrolls a titles transform upward every frame and, after a timed delay or on Escape, Space or
 * Return, stops the music, shows a loading object and loads scene index 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EndingTitlesLogic : MonoBehaviour {
	public bool VR_Mode;
	public Transform Titles;
	public AudioSource Music;
	public GameObject Loading;
	void Start () {
		if (VR_Mode) {
			StartCoroutine (delay (50));
		} else {
			StartCoroutine (delay (80));
		}
	}

	IEnumerator delay(float d) {
		yield return new WaitForSeconds (d);
		Back ();
		yield return null;
	}

	public void Back() {
		Music.Stop ();
		Loading.SetActive (true);
		Application.LoadLevel (1);
	}

	void Update () {
		if (!VR_Mode) {
			// Scaling by Time.deltaTime makes this 30 units per second, and 5 in VR.
			Titles.position += Vector3.up * Time.deltaTime * 30;
		} else {
			Titles.position += Vector3.up * Time.deltaTime * 5;
		}           
		if ((Input.GetKeyDown (KeyCode.Escape)) || (Input.GetKeyDown (KeyCode.Space)) || (Input.GetKeyDown (KeyCode.Return)))
			Back ();
	}
}
