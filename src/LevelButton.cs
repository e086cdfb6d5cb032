/*
 * One level-select button whose look reflects saved progress: locked, unlocked, or unlocked with a
 * star.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{

	public int levelIndex;
	public Sprite[] LevelSprites;
	private Transform textTransform;
	private Transform starTransform;
	private Transform lockTransform;
	private Image image;
	private Button button;

	private int levelComplete;
	private int starComplete;

	// Use this for initialization
	void Awake()
	{
		image = GetComponent<Image>();
		foreach (Transform child in transform)
		{
			if (child.name == "Text")
			{
				textTransform = child;
			}
			else if (child.name == "Star")
			{
				starTransform = child;
			}
			else
			{
				// Any child not named Text or Star is taken as the lock icon.
				lockTransform = child;
			}
		}
	}

	void Start()
	{
		levelComplete = PlayerPrefs.GetInt("LevelComplete");
		starComplete = PlayerPrefs.GetInt("StarComplete");
		image.sprite = LevelSprites[levelIndex / 5];
		// With LevelComplete at 3, buttons 0 to 3 are playable and higher ones lose their number
		// and show the lock; StarComplete 5 stars levels 0 and 2.
		if (levelIndex > levelComplete)
		{
			textTransform.gameObject.GetComponent<Text>().text = string.Empty;
			lockTransform.gameObject.SetActive(true);
		}
		else if ((starComplete & (1 << levelIndex)) > 0)
		{
			starTransform.gameObject.SetActive(true);
		}
	}

	// Update is called once per frame
	void Update()
	{
	}
}
