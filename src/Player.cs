using UnityEngine;

public class Player : MonoBehaviour
{
	public Transform BombTransform;
	public float speed = 4f;

	private Vector3 startPos, oldPos, newPos;
	/// <summary>
	/// Lerp fraction of the current step; 1 means the player stands on a cell and may take the next step.
	/// </summary>
	private float passTime = 1f;

	// Use this for initialization
	void Start()
	{
		startPos = transform.position;
		OnDeath();
		GameManager.Instance.GenerateFromLevelIndex(GameManager.Instance.currentLevel);
	}

	// Update is called once per frame
	void Update()
	{
		if (!GameManager.Instance.IsGenerated)
		{
			return;
		}
		if (Input.GetButtonDown("Fire1") && GameManager.Instance.BombCount > 0)
		{
			Instantiate(BombTransform, new Vector3(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y), 0), Quaternion.identity);
			GameManager.Instance.BombCount--;
		}
		passTime += Time.deltaTime * speed;
		if (passTime >= 1f)
		{
			Movement();
		}
		transform.position = Vector3.Lerp(oldPos, newPos, passTime);
	}

	void Movement()
	{
		oldPos = newPos;
		passTime = 1f;
		float horizontal = Input.GetAxisRaw("Horizontal");
		float vertical = Input.GetAxisRaw("Vertical");
		Vector3 next = oldPos;
		if (horizontal != 0)
		{
			next.x += Mathf.Sign(horizontal);
		}
		else if (vertical != 0)
		{
			next.y += Mathf.Sign(vertical);
		}
		if (next != oldPos && IsOpen(next))
		{
			newPos = next;
			passTime = 0f;
		}
	}

	/// <summary>
	/// A cell is open unless an active wall, border or corner stands on it, so a blasted wall opens the way.
	/// </summary>
	bool IsOpen(Vector3 cell)
	{
		foreach (Collider2D col in Physics2D.OverlapPointAll(cell))
		{
			if (col.CompareTag("Wall") || col.CompareTag("BorderCorner"))
			{
				return false;
			}
		}
		return true;
	}

	void OnTriggerEnter2D(Collider2D colInfo)
	{
		if (colInfo.CompareTag("EnemyUnseen") || colInfo.CompareTag("Trap"))
		{
			GameManager.Instance.OnGameOver();
		}
	}

	/// <summary>
	/// Back to the start cell of the same maze.
	/// </summary>
	public void OnDeath()
	{
		oldPos = startPos;
		newPos = startPos;
		passTime = 1f;
		transform.position = startPos;
	}
}
