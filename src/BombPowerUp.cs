using UnityEngine;

public class BombPowerUp : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Deactivating on first contact grants each pickup only once.
	/// </summary>
	void OnTriggerEnter2D(Collider2D colInfo) {
		if (colInfo.CompareTag("Player")) {
			GameManager.Instance.OnBombIncrease();
			this.gameObject.SetActive(false);
		}
	}
}
