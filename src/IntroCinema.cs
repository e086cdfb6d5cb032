/*
 * Starts the menu music, then plays the intro movie, which input can cancel, and afterwards loads
 * MenuScene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class IntroCinema : MonoBehaviour
{
	public void PlayIntroCinema()
	{
		Singleton<SoundManager>.Instance.PlayMusic("MenuSceneMusic");
		StartCoroutine(CinemaEnumerator());
	}

	IEnumerator CinemaEnumerator()
	{
		Handheld.PlayFullScreenMovie("intro.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
		yield return new WaitForEndOfFrame();
		Application.LoadLevel("MenuScene");
	}
}
