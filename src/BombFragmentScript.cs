/*
 * Short-lived fragment effect that disables its own game object ExplosionTime seconds after it
 * starts.
 */
using UnityEngine;
using System.Collections;

public class BombFragmentScript : MonoBehaviour {
	public float ExplosionTime = 1f;

	// Use this for initialization
	void Start () {
		StartCoroutine(this.BombExplosionEnumerator(this.ExplosionTime));
	}

	IEnumerator BombExplosionEnumerator(float explosionTime) {
		yield return new WaitForSeconds(this.ExplosionTime);
		this.gameObject.SetActive(false);
	}
}
