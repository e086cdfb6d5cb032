/*
 * Sets the backdrop sprite from the current level and centers and scales it over the maze at scene
 * start.
 */
using UnityEngine;

public class Background : MonoBehaviour {
	public Sprite[] BackgroundSprites;
	private SpriteRenderer spriteRenderer;
	public float defaultZ = 100f;

	// Use this for initialization
	void Start () {
		Level currentLevel = GameManager.Instance.CurrentLevel;

		this.spriteRenderer = this.GetComponent<SpriteRenderer>();
		// Every five level indices share one sprite, so index 12 uses BackgroundSprites[2].
		this.spriteRenderer.sprite = this.BackgroundSprites[currentLevel.LevelIndex / 5];

		int sizeOfMaze = currentLevel.SizeOfMaze;
		// A maze of size 15 gives center 8 on both axes and scale 3.
		this.transform.position = new Vector3((sizeOfMaze+1)/2.0f, (sizeOfMaze+1)/2.0f, defaultZ);
		this.transform.localScale = new Vector3((sizeOfMaze+15)/10.0f, (sizeOfMaze+15)/10.0f, (sizeOfMaze+15)/10.0f);
	}
}
