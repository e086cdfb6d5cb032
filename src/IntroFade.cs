using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class IntroFade : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
		image = GetComponent<Image>();
		StartCoroutine(FadeEnumberator());
	}

	//Fade từ đen lên rõ, dừng 1 giây, rồi mờ dần
	IEnumerator FadeEnumberator()
	{
		//Fade transparent to opaque
		float passedTime = 0f;
		while (passedTime < 1f)
		{
			passedTime += Time.deltaTime;
			Color color = image.color;
			// Alpha follows elapsed seconds: fade in over 1 s, hold 1 s, fade out over 1 s, then
			// play the intro movie.
			color.a = passedTime;
			image.color = color;
			yield return null;
		}
		yield return new WaitForSeconds(1f);
		while (passedTime > 0f)
		{
			passedTime -= Time.deltaTime;
			Color color = image.color;
			color.a = passedTime;
			image.color = color;
			yield return null;
		}
		PlayIntroCinema();
		yield return null;
	}

	public void PlayIntroCinema()
	{
		StartCoroutine(CinemaEnumerator());
	}

	IEnumerator CinemaEnumerator()
	{
		Handheld.PlayFullScreenMovie("intro.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
		yield return new WaitForEndOfFrame();
		Application.LoadLevel("MenuScene");
	}

	// Update is called once per frame
	void Update()
	{	
	}

	private Image image;
}
