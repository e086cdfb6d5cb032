/*
 * Plays the credits movie full screen, cancelable by input, as soon as the scene starts, then
 * loads the menu scene.
 */
using UnityEngine;
using System.Collections;

public class CreditCinema : MonoBehaviour {

	// Use this for initialization
	void Start () {
		PlayCreditCinema();
	}

	// Update is called once per frame
	void Update () {

	}

	public void PlayCreditCinema() {
		StartCoroutine(CinemaEnumerator());
	}

	IEnumerator CinemaEnumerator() {
		Handheld.PlayFullScreenMovie("credit.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
		// Waits until the end of the frame before leaving for the menu.
		yield return new WaitForEndOfFrame();
		Application.LoadLevel("MenuScene");
	}
}
