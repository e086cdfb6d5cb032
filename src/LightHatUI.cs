using UnityEngine;
using UnityEngine.UI;

public class LightHatUI : MonoBehaviour
{
	// Use this for initialization
	void Awake()
	{
		text = GetComponent<Text>();
	}

	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		// Refreshed every frame, for example "X2" with two light hats.
		text.text = "X" + Singleton<GameManager>.Instance.LightHatCount;
	}

	private Text text;
}
