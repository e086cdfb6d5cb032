/*
 * Main menu canvas: hides Continue when no level is completed, starts menu music unless already
 * playing, hides ads, and forwards New Game and Continue to GameManager after a click sound.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class IntroCanvasScript : MonoBehaviour
{
	void Awake()
	{
		// Found in Awake so Start can use it; the child must be named Continue.
		continueTransform = transform.FindChild("Continue");	
	}

	// Use this for initialization
	void Start()
	{
		if (PlayerPrefs.GetInt("LevelComplete") == 0)
		{
			continueTransform.gameObject.SetActive(false);
		}
		if (Singleton<SoundManager>.Instance.GetMusicName() != "MenuSceneMusic")
		{
			Singleton<SoundManager>.Instance.PlayMusic("MenuSceneMusic");
		}
		Singleton<AdsManager>.Instance.HideAds();
	}
	private Transform continueTransform;
	// Update is called once per frame
	void Update()
	{
	}

	public void OnTest()
	{
		Application.LoadLevel("CreditScene");
	}

	IEnumerator LoadCreditEnumerator()
	{
		Application.LoadLevel("CreditScene");
		yield return null;
	}

	public void OnNewGame()
	{
		PlayerPrefs.SetInt("FirstTime", 1);
		Singleton<SoundManager>.Instance.Play("ButtonClicked");
		GameManager.Instance.OnNewGame();
	}

	public void OnContinue()
	{
		Singleton<SoundManager>.Instance.Play("ButtonClicked");
		GameManager.Instance.OnContinue();
	}

	public void OnScore()
	{
		Singleton<SoundManager>.Instance.Play("ButtonClicked");
	}
}
