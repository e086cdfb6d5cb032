/*
 * Shuttles an enemy across the maze from border to border along its row or column, taking two
 * seconds per crossing and turning back each time it lands.
 */
using UnityEngine;

public class Enemy3 : MonoBehaviour {
	private Vector3 newPos, oldPos;
	private bool isLanding = true;

	private float passTime = 0.0f;

	public bool isHorizontal = false;

	// Use this for initialization
	void Start () {
		Movement();
	}

	// Update is called once per frame
	void Update () {
		if(GameManager.Instance.IsGenerated)
		{
			// Halving the time step makes each lerp take two seconds.
			passTime += Time.deltaTime * 0.5f;
			CheckIsLanding();
			Movement();
			//Update Pos
			transform.position = Vector3.Lerp(oldPos, newPos, passTime);
		}

	}
	
	void CheckIsLanding(){
		if (passTime > 1.0f){
			isLanding = true;
		}
	}
	
	void Movement(){
		if(isLanding == true)
		{	
			int curX = Mathf.RoundToInt(this.transform.position.x);
			int curY = Mathf.RoundToInt(this.transform.position.y);
			try
			{
				// The inner size excludes the two border cells, so the far borders are 0 and
				// mapSize+1.
				int mapSize = GameManager.Instance.MapData.GetLength(1) - 2;
				int nextX;
				int nextY;
				if (this.isHorizontal)
				{
					// The enemy heads for the border farther from it: with mapSize 10 and curX 3,
					// it goes to x 11.
					if (curX < mapSize / 2)
					{
						nextX = mapSize + 1;
						nextY = curY;
					}
					else
					{
						nextX = 0;
						nextY = curY;
					}
				}
				else
				{
					if (curY < mapSize / 2)
					{
						nextX = curX;
						nextY = mapSize + 1;
					}
					else
					{
						nextX = curX;
						nextY = 0;
					}
				}

				oldPos.x = curX;
				oldPos.y = curY;
				newPos.x = nextX;
				newPos.y = nextY;

				isLanding = false;
				passTime = 0.0f;
			}
			catch (System.Exception )
			{
				
			}
		}
	}
}
