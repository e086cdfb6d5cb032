/*
 * When the player enters the exit trigger, hides and halts the player, spawns the win effect at
 * the exit, and reports the win.
 */
using UnityEngine;

public class Exit : MonoBehaviour {
	public Transform PlayerWonTransform;
	Transform playerTransform;

	// Use this for initialization
	void Start () {
		this.playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
	}

	// Update is called once per frame
	void Update () {

	}

	void OnTriggerEnter2D(Collider2D colInfo) {
		if (colInfo.CompareTag("Player")) {
			// The player object stays active; only its sprite and Player script are off.
			playerTransform.GetComponent<SpriteRenderer>().enabled = false;
			playerTransform.GetComponent<Player>().enabled = false;
			Instantiate(PlayerWonTransform, transform.position, Quaternion.identity);

			GameManager.Instance.OnWin();
		}
	}
}
