/*
 * Pulses a child spotlight's angle back and forth and makes tagged sprites inside its trigger
 * fully opaque.
 */
using UnityEngine;

public class LightHatch : MonoBehaviour
{

	public float LimitTime = 0.5f;
	public float lowSpotAngle = 60f;
	public float hightSpotAngle = 65f;

	void Awake()
	{
		light = transform.FindChild("Light").gameObject.GetComponent<UnityEngine.Light>();
		// Cached inverse so the Lerp factor reaches 1 after LimitTime seconds; LimitTime must not
		// be 0.
		limitTimeInv = 1f / LimitTime;
	}

	// Use this for initialization
	void Start()
	{
		passedTime = 0f;
	}

	// Update is called once per frame
	void Update()
	{
		passedTime += Time.deltaTime;
		light.spotAngle = Mathf.Lerp(lowSpotAngle, hightSpotAngle, passedTime * limitTimeInv);
		if (passedTime > LimitTime)
		{
			// Swapping the ends reverses the sweep: 60 to 65 degrees over 0.5 s, then 65 back to
			// 60, and so on.
			passedTime = 0;
			//Swap
			float m = lowSpotAngle;
			lowSpotAngle = hightSpotAngle;
			hightSpotAngle = m;
		}
	}

	void OnTriggerStay2D(Collider2D colInfo)
	{
		switch (colInfo.tag)
		{
		case "Wall":
		case "EnemyUnseen":
		case "Exit":
		case "Trap":
		case "BorderCorner":
		case "PowerUp":
		{
			SpriteRenderer spriteRenderer = colInfo.gameObject.GetComponent<SpriteRenderer>();
			Color col = spriteRenderer.color;
			col.a = 1;
			spriteRenderer.color = col;
			break;
		}
		}
	}

	private Light light;
	private float passedTime;
	private float limitTimeInv;
}
