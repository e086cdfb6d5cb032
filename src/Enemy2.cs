/*
 * Walks an enemy through open cells (value 0) of GameManager's MapData, one cell per second,
 * lerping between cells and picking a new heading at each cell.
 */
using UnityEngine;

public class Enemy2 : MonoBehaviour {

	private Vector3 newPos, oldPos;
	private bool isLanding = true;
	public float speed = 1.0f;
	private int currentDir;
	/// <summary>
	/// Headings 0 to 3 are up, right, down and left, indexed by currentDir.
	/// </summary>
	private int[] dirX = {0,1,0,-1};
	private int[] dirY = {1,0,-1,0};

	private float passTime = 0.0f;
	// Use this for initialization
	void Start () {
		Movement();
	}

	// Update is called once per frame
	void Update () {
		if(GameManager.Instance.IsGenerated)
		{
			passTime += Time.deltaTime;
			CheckIsLanding();
			Movement();
			//Update Pos
			transform.position = Vector3.Lerp(oldPos, newPos, passTime);
		}

	}

	void CheckIsLanding(){
		// Once passTime passes 1 the lerp has reached newPos, so the next Movement call chooses a
		// new cell.
		if (passTime > 1.0f){
			isLanding = true;
		}
	}

	void Movement(){
		if(isLanding == true)
		{	
			int curX = Mathf.RoundToInt(this.transform.position.x);
			int curY = Mathf.RoundToInt(this.transform.position.y);
			// randomDir is 0 or 2, so the turn tried first is random: with currentDir 0 and
			// randomDir 2, it checks heading 3 (left), then 1 (right), then straight on.
			int randomDir = Random.Range(0,2) * 2;
			if(GameManager.Instance.MapData[curX+dirX[(currentDir+1 + randomDir)%4], curY+dirY[(currentDir + 1 + randomDir)%4]] == 0)
			{
				currentDir = (currentDir+1 + randomDir)%4;
			}
			else if (GameManager.Instance.MapData[curX+dirX[(currentDir+3 + randomDir)%4], curY+dirY[(currentDir + 3 + randomDir)%4]] == 0){
				currentDir = (currentDir+3 + randomDir)%4;				
			}
			else if (GameManager.Instance.MapData[curX+dirX[currentDir], curY+dirY[currentDir]] == 0){					
			}
			else{
				// Every other way is blocked, so the enemy turns back.
				currentDir = (currentDir+2)%4;	
			}
			oldPos.x = curX;
			oldPos.y = curY;
			newPos.x = curX + dirX[currentDir];
			newPos.y = curY + dirY[currentDir];

			isLanding = false;
			passTime = 0.0f;		
		}
	}
}
