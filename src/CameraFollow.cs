using UnityEngine;

public class CameraFollow : MonoBehaviour {
	Transform playerTransform;

	// Use this for initialization
	void Start () {
		// An object tagged "Player" must already exist at Start.
		this.playerTransform = GameObject.FindGameObjectWithTag("Player").transform;

	}
	
	// Update is called once per frame
	void Update () {
		// The z value is copied too.
		transform.position = this.playerTransform.position;
	}
}
