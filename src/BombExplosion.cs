/*
 * Spawned explosion that disables every Wall it touches and leaves a fragment effect in its place,
 * plays a sound, and disables itself after ExplosionTime seconds.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Collider2D))]
public class BombExplosion : MonoBehaviour {
	public Transform[] BombFragmentTransforms;
	public float ExplosionTime = 0.5f;
	// Use this for initialization
	void Start () {
		StartCoroutine(this.BombExplosionEnumerator(this.ExplosionTime));

		SoundManager.Instance.PlayWithRandomPitch("BombExploded");
	}

	void OnTriggerEnter2D(Collider2D colInfo) {
		if (colInfo.CompareTag("Wall")) {
			Debug.Log(colInfo.transform.position);
			Debug.Log(GameManager.Instance.CurrentLevel.LevelIndex);
			// The fragment prefab is picked per five-level group, matching the background.
			Instantiate(BombFragmentTransforms[GameManager.Instance.CurrentLevel.LevelIndex / 5], colInfo.transform.position, Quaternion.Euler(-90, 0, 0));
			// The wall is deactivated rather than destroyed.
			colInfo.gameObject.SetActive(false);
		}
	}

	IEnumerator BombExplosionEnumerator(float explosionTime) {
		yield return new WaitForSeconds(this.ExplosionTime);
		this.gameObject.SetActive(false);
	}
}
