using UnityEngine;

public class LightHatPowerUp : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}
	void OnTriggerEnter2D(Collider2D colInfo)
	{
		if (colInfo.CompareTag("Player"))
		{
			GameManager.Instance.OnLightHatIncrease();
			// Deactivated at once so the trigger cannot count the pickup twice.
			gameObject.SetActive(false);
		}
	}
}
