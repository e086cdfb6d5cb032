/*
 * Level-select canvas: starts menu music unless already playing, shows ads, and passes a chosen
 * level to GameManager.OnStartLevel, which ignores locked levels.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelCanvasScript : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
		PlayerPrefs.SetInt("FirstTime", 1);
		if (Singleton<SoundManager>.Instance.GetMusicName() != "MenuSceneMusic")
		{
			Singleton<SoundManager>.Instance.PlayMusic("MenuSceneMusic");
		}
		Singleton<AdsManager>.Instance.ShowAds();
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void OnStartLevel(int levelIndex)
	{
		GameManager.Instance.OnStartLevel(levelIndex);
	}

	public void OnReturnToMenuScene()
	{
		Application.LoadLevel("MenuScene");
	}
}
