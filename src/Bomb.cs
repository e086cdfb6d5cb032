using UnityEngine;
using System.Collections;

public class Bomb : MonoBehaviour {
	public Transform ExplosionTransform;
	public float DetonateTime = 2;

	// Use this for initialization
	void Start () {
		StartCoroutine(BombCoroutine(DetonateTime));
	}

	// Update is called once per frame
	void Update () {

	}
	/// <summary>
	/// After DetonateTime seconds the explosion spawns at the bomb's position and the bomb is
	/// deactivated.
	/// </summary>
	IEnumerator BombCoroutine(float detonateTime) {
		yield return new WaitForSeconds(detonateTime);
		Instantiate(ExplosionTransform, transform.position, Quaternion.identity);
		this.gameObject.SetActive(false);
	}
}
