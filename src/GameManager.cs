/*
 * Runs the game flow: it keeps saved progress in PlayerPrefs, switches scenes, and builds each
 * maze level from a fixed table of Level settings. GenerateFromLevelIndex carves a maze into the
 * shared MapData grid and starts LoadWalls to place wall sprites over several frames. It then
 * collects the dead ends into deadEnd, and the exit, monsters, traps and power-ups each take
 * entries from that list. OnWin and OnGameOver update the saved unlock level and star bits that
 * the menu scripts read.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

#region Level Class
/// <summary>
/// Per-level generation settings. Each constructor fills a leading subset of the properties and the
/// rest stay 0, so a level built with fewer arguments has none of those traps, power-ups or
/// monsters.
/// </summary>
public class Level
{
	public int LevelIndex{ get; private set; }
	public int SizeOfMaze{ get; private set; }
	public int NumberOfTrap{ get; private set; }
	public int NumberOfMonster1{ get; private set; }
	public int NumberOfMonster2{ get; private set; }
	public int NumberOfMonster3{ get; private set; }
	public int NumberOfPowerUp { get; private set; }

	public Level(int levelIndex, int sizeOfMaze)
	{
		LevelIndex = levelIndex;
		SizeOfMaze = sizeOfMaze;
	}

	public Level(int levelIndex, int sizeOfMaze, int numberOfTrap)
	{
		LevelIndex = levelIndex;
		SizeOfMaze = sizeOfMaze;
		NumberOfTrap = numberOfTrap;
	}

	public Level(int levelIndex, int sizeOfMaze, int numberOfTrap, int numberOfPowerUp)
	{
		LevelIndex = levelIndex;
		SizeOfMaze = sizeOfMaze;
		NumberOfTrap = numberOfTrap;
		NumberOfPowerUp = numberOfPowerUp;
	}

	public Level(int levelIndex, int sizeOfMaze, int numberOfTrap, int numberOfPowerUp, int numberOfMonster1, int numberOfMonster2, int numberOfMonster3)
	{
		LevelIndex = levelIndex;
		SizeOfMaze = sizeOfMaze;
		NumberOfTrap = numberOfTrap;
		NumberOfPowerUp = numberOfPowerUp;
		NumberOfMonster1 = numberOfMonster1;
		NumberOfMonster2 = numberOfMonster2;
		NumberOfMonster3 = numberOfMonster3;
	}
}
#endregion

public class GameManager : Singleton<GameManager>
{
	public Transform HolderTransform;
	/// <summary>
	/// Grouped four per tile pack: LoadWalls picks WallTransforms[packIndex * 4 + 0..3], while the
	/// border and corner arrays use packIndex alone. packIndex is levelIndex / 5 and reaches 2, so
	/// 12 walls and 3 of each other are needed.
	/// </summary>
	public Transform[] WallTransforms;
	public Transform[] BorderTransforms;
	public Transform[] CornerTransforms;
	public Transform Enemy1Transform;
	public Transform Enemy2Transform;
	public Transform Enemy3Transform;
	public Transform TrapTransform;
	public Transform[] PowerUpTransforms;
	public Transform ExitTransform;
	public Transform LightHatchTransform;

	//Generation
	public int[,] MapData;
	/// <summary>
	/// Walls LoadWalls places before waiting a frame; count is incremented before the check, so 0
	/// or less never matches and all walls appear in one frame.
	/// </summary>
	public int MaxWallGenerated = 1;
	public bool IsGenerated;
	private Level[] levels = new Level[15];

	public int currentLevel;

	public Level CurrentLevel{ get { return levels[currentLevel]; } }

	//Generation from Dead End
	private List<Vector3> deadEnd;

	//Powerups
	public int BombCount;
	public int LightHatCount;
	public int MaskCount;

	//Masked player
	public float visibleDistance = 5f;

	/// <summary>
	/// Creates each saved counter with 0 only when missing, so earlier progress is kept, then
	/// clears power-up counts and fills the level table.
	/// </summary>
	void Awake()
	{
		base.Awake();
		if (!PlayerPrefs.HasKey("LevelComplete")) {
			PlayerPrefs.SetInt("LevelComplete", 0);
		}
		if (!PlayerPrefs.HasKey("StarComplete")) {
			PlayerPrefs.SetInt("StarComplete", 0);
		}
		if (!PlayerPrefs.HasKey("Runs")) {
			PlayerPrefs.SetInt("Runs", 0);
		}
		if (!PlayerPrefs.HasKey("Deaths")) {
			PlayerPrefs.SetInt("Deaths", 0);
		}
		if (!PlayerPrefs.HasKey("Wins")) {
			PlayerPrefs.SetInt("Wins", 0);
		}
		BombCount = 0;
		LightHatCount = 0;
		MaskCount = 0;
		SetupLevel();
	}

	void OnApplicationQuit()
	{
		PlayerPrefs.Save();
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}
		

	public void OnMap()
	{
		Singleton<SoundManager>.Instance.UnPauseMusic();
		Application.LoadLevel("LevelScene");
	}

	public void OnNewGame()
	{
		PlayerPrefs.SetInt("StarComplete", 0);
		PlayerPrefs.SetInt("LevelComplete", 0);
		GameManager.Instance.currentLevel = 0;
		Application.LoadLevel("MainScene");
	}

	public void OnContinue()
	{
		Application.LoadLevel("LevelScene");
	}

	public void OnHardReset()
	{
		PlayerPrefs.SetInt("LevelComplete", 0);
		PlayerPrefs.SetInt("StarComplete", 0);
	}

	public void OnStartLevel(int levelIndex)
	{
		int curLevel = PlayerPrefs.GetInt("LevelComplete");
		// Only unlocked levels start: with LevelComplete at 3, indexes 0 to 3 load MainScene and
		// higher ones are ignored.
		if (levelIndex <= curLevel)
		{
			GameManager.Instance.currentLevel = levelIndex;
			Application.LoadLevel("MainScene");
		}
	}

	public void OnPause()
	{
		Singleton<SoundManager>.Instance.PauseMusic();
		// Freezes time-scaled updates; GenerateFromLevelIndex sets the scale back to 1, so a pause
		// never carries into a new level.
		Time.timeScale = 0;
	}

	public void OnUnpause()
	{
		Singleton<SoundManager>.Instance.UnPauseMusic();
		Time.timeScale = 1;
	}

	private bool deathOnce;
	private int deathCount;
	public void OnGameOver()
	{
		PlayerPrefs.SetInt("Deaths", PlayerPrefs.GetInt("Deaths") + 1);
		Player player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
		Instantiate(LightHatchTransform, player.gameObject.transform.position, Quaternion.identity);
		deathOnce = true;
		Singleton<SoundManager>.Instance.PlayWithRandomPitch("PlayerDeath");
		player.OnDeath();
	}

	public void OnRestart()
	{
		Application.LoadLevel(Application.loadedLevel);
	}

	public void GenerateFromLevelIndex(int levelIndex)
	{
		deathCount = 0;
		Time.timeScale = 1;
		PlayerPrefs.SetInt("Runs", PlayerPrefs.GetInt("Runs") + 1);
		IsGenerated = false;
		deathOnce = false;
		Level level = levels[levelIndex];
		currentLevel = levelIndex;
		// Order matters: GenerateDeadEnd reads the MapData that GenerateMap fills, the exit must
		// claim the deepest dead end first, and each later step removes the dead ends it uses.
		GenerateMap(level);
		GenerateDeadEnd(level);
		GenerateExit(level);
		GenerateMonster(level);
		GenerateTrap(level);
		GeneratePowerUps(level);
	}

	public void OnWin()
	{
		PlayerPrefs.SetInt("Wins", PlayerPrefs.GetInt("Wins") + 1);
		int curLevel = PlayerPrefs.GetInt("LevelComplete");
		int starComplete = PlayerPrefs.GetInt("StarComplete");
		// Unlock only moves forward: winning level 3 with LevelComplete at 3 unlocks level 4,
		// while replaying level 1 leaves it at 3.
		if (currentLevel >= curLevel)
		{
			curLevel = currentLevel + 1;
		}
		if (!deathOnce)
		{
			// Bit n marks a star for level n, e.g. 0b100 for level 2; deathOnce, cleared at
			// generation and set by OnGameOver, withholds it.
			starComplete |= (1 << CurrentLevel.LevelIndex);
		}
		PlayerPrefs.SetInt("LevelComplete", curLevel);
		PlayerPrefs.SetInt("StarComplete", starComplete);
		// 0x7FFF has bits 0 to 14 set, a star on each of the 15 levels, which leads to the good
		// ending.
		if (starComplete == 0x7FFF)
		{
			Handheld.PlayFullScreenMovie("goodending.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit);
			Application.LoadLevel("CreditScene");
		}
		else if (curLevel >= levels.Length)
		{
			// Reached once level 14 is beaten, making LevelComplete 15, without every star.
			Handheld.PlayFullScreenMovie("badending.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit);
			Application.LoadLevel("CreditScene");
		}
		else
		{
			StartCoroutine(LoadNextLevelEnumerator(currentLevel + 1));
		}
	}

	IEnumerator LoadNextLevelEnumerator(int nextLevel)
	{
		yield return new WaitForSeconds(1f);
		float currentTime = 0;
		while (currentTime < 1f)
		{
			// At 1.5 per second the zoom from size 5 to 1000 lasts about two thirds of a second;
			// Lerp clamps the overshooting last step.
			currentTime += Time.deltaTime * 1.5f;
			Camera.main.orthographicSize = Mathf.Lerp(5, 1000, currentTime);
			yield return null;
		}
		currentLevel = nextLevel;
		Application.LoadLevel("MainScene");
		yield return null;
	}

	public void OnBombIncrease()
	{
		Singleton<SoundManager>.Instance.PlayWithRandomPitch("PickUp");
		BombCount++;
	}

	public void OnLightHatIncrease()
	{
		Singleton<SoundManager>.Instance.PlayWithRandomPitch("PickUp");
		LightHatCount++;
	}

	public void OnMaskIncrease()
	{
		Singleton<SoundManager>.Instance.PlayWithRandomPitch("PickUp");
		MaskCount++;
	}

	#region Private Methods
	private void SetupLevel()
	{
		// Every maze size is odd, so carving in steps of two from (1,1) reaches the last interior
		// row and column.
		levels[0] = new Level(0, 9, 0, 1);
		levels[1] = new Level(1, 11, 3, 1, 0, 0, 0);
		levels[2] = new Level(2, 13, 10, 0, 1, 0, 0);
		levels[3] = new Level(3, 15, 3, 1, 2, 0, 0);
		levels[4] = new Level(4, 17, 10, 2, 0, 0, 0);
		levels[5] = new Level(5, 13, 0, 1, 0, 1, 0);
		levels[6] = new Level(6, 15, 0, 1, 0, 3, 0);
		levels[7] = new Level(7, 17, 8, 1, 5, 0, 0);
		levels[8] = new Level(8, 19, 8, 2, 2, 2, 0);
		levels[9] = new Level(9, 21, 10, 2, 4, 5, 0);
		levels[10] = new Level(10, 17, 6, 1, 0, 0, 2);
		levels[11] = new Level(11, 19, 12, 1, 3, 0, 1);
		levels[12] = new Level(12, 21, 11, 2, 0, 3, 2);
		levels[13] = new Level(13, 23, 21, 2, 1, 1, 2);
		levels[14] = new Level(14, 25, 21, 4, 3, 3, 3);
	}

	private void GenerateExit(Level level)
	{
		int maxDepth = 0;
		// Each entry's z is its walk distance from (1,1); the strict comparison keeps the first of
		// equally deep ends. The last cell dequeued always finds nothing new, so the list is never
		// empty.
		for (int i = 1; i < deadEnd.Count; i++)
		{
			if (deadEnd[i].z > deadEnd[maxDepth].z)
			{
				maxDepth = i;
			}
		}
		Instantiate(ExitTransform, new Vector3(deadEnd[maxDepth].x, deadEnd[maxDepth].y, 0), Quaternion.identity);
		deadEnd.RemoveAt(maxDepth);
	}

	private void GenerateDeadEnd(Level level)
	{
		int sizeOfMaze = level.SizeOfMaze;
		deadEnd = new List<Vector3>();
		int[] dirx = {0, 1, 0, -1};
		int[] diry = {1, 0, -1, 0};
		// Visited marks; the -1 border stops the walk, so lookups stay inside this square.
		bool[,] meta = new bool[sizeOfMaze + 2, sizeOfMaze + 2];
		Queue<Vector3> queue = new Queue<Vector3>();
		queue.Enqueue(new Vector3(1, 1, 0));
		meta[1, 1] = true;
		while (queue.Count > 0)
		{
			Vector3 v = queue.Dequeue();
			int x = (int)v.x;
			int y = (int)v.y;
			int d = (int)v.z;
			// A cell counts when it discovers no new open neighbour; since the carved maze has no
			// loops, these are the corridor ends.
			bool deadEndBlock = true;
			for (int i = 0; i < 4; i++)
			{
				if (MapData[x + dirx[i], y + diry[i]] == 0 && meta[x + dirx[i], y + diry[i]] == false)
				{
					meta[x + dirx[i], y + diry[i]] = true;
					queue.Enqueue(new Vector3(x + dirx[i], y + diry[i], d + 1));
					deadEndBlock = false;
				}
			}
			if (deadEndBlock)
			{
				deadEnd.Add(v);
			}
		}
	}

	private void GenerateMonster(Level level)
	{
		int numMonster1 = level.NumberOfMonster1;
		int numMonster2 = level.NumberOfMonster2;
		int numMonster3 = level.NumberOfMonster3;
		int sizeOfMaze = level.SizeOfMaze;
		int rand;
		while (numMonster1 > 0)
		{
			rand = UnityEngine.Random.Range(0, deadEnd.Count);
			// Squared distance from (1,1) of at least 3 rules out (1,1), (1,2), (2,1) and (2,2); a
			// rejected pick is redrawn.
			if (UnityEngine.Vector2.SqrMagnitude(new Vector2(deadEnd[rand].x - 1, deadEnd[rand].y - 1)) >= 3)
			{
				Instantiate(Enemy1Transform, new Vector3(deadEnd[rand].x, deadEnd[rand].y, 0), Quaternion.identity);
				deadEnd.RemoveAt(rand);
				numMonster1--;
			}
		}
		while (numMonster2 > 0)
		{
			rand = UnityEngine.Random.Range(0, deadEnd.Count);
			if (UnityEngine.Vector2.SqrMagnitude(new Vector2(deadEnd[rand].x - 1, deadEnd[rand].y - 1)) >= 3)
			{
				Instantiate(Enemy2Transform, new Vector3(deadEnd[rand].x, deadEnd[rand].y, 0), Quaternion.identity);
				deadEnd.RemoveAt(rand);
				numMonster2--;
			}
		}
		while (numMonster3 > 0)
		{
			// Integer Range excludes the maximum, so rand runs from 2 to SizeOfMaze - 1; with size
			// 13 that is 2 to 12.
			rand = UnityEngine.Random.Range(2, level.SizeOfMaze);
			int corner = UnityEngine.Random.Range(0, 4);
			Transform tf = Instantiate(Enemy3Transform, new Vector3(0, 0, 0), Quaternion.identity) as Transform;
			Enemy3 enemy3 = tf.gameObject.GetComponent<Enemy3>();
			// Placed on a random border side: top or bottom gives isHorizontal false, left or
			// right gives true.
			switch (corner)
			{
			case 0:
				tf.position = new Vector3(rand, sizeOfMaze + 1, 0);
				enemy3.isHorizontal = false;
				break;
			case 1:
				tf.position = new Vector3(rand, 0, 0);
				enemy3.isHorizontal = false;
				break;
			case 2:
				tf.position = new Vector3(0, rand, 0);
				enemy3.isHorizontal = true;
				break;
			case 3:
				tf.position = new Vector3(sizeOfMaze + 1, rand, 0);
				enemy3.isHorizontal = true;
				break;
			}
			numMonster3--;
		}
	}

	private void GenerateTrap(Level level)
	{
		for (int i = level.NumberOfTrap; i > 0; i--)
		{
			// Each trap takes one random dead end and removes it, so no two spawned objects share
			// a cell.
			int rand = UnityEngine.Random.Range(0, deadEnd.Count);
			Instantiate(TrapTransform, new Vector3(deadEnd[rand].x, deadEnd[rand].y, 0), Quaternion.identity);
			deadEnd.RemoveAt(rand);
		}
	}

	private void GeneratePowerUps(Level level)
	{
		for (int i = level.NumberOfPowerUp; i > 0; i--)
		{
			int randDe = UnityEngine.Random.Range(0, deadEnd.Count);
			int randPw = UnityEngine.Random.Range(0, PowerUpTransforms.Length);
			Instantiate(PowerUpTransforms[randPw], new Vector3(deadEnd[randDe].x, deadEnd[randDe].y, 0), Quaternion.identity);
			deadEnd.RemoveAt(randDe);
		}
	}

	private void GenerateMap(Level level)
	{
		int sizeOfMaze = level.SizeOfMaze;
		int levelIndex = level.LevelIndex;
		int packIndex = levelIndex / 5;
		Transform holderTransform = Instantiate(HolderTransform, new Vector3(0, 0, 0), Quaternion.identity) as Transform;
		// Grid values: -1 for border and corners, 1 for wall, 0 for open; the extra two rows and
		// columns hold the border.
		MapData = new int[sizeOfMaze + 2, sizeOfMaze + 2];
		//Lay cac goc
		MapData[0, 0] = -1;
		Transform tmp;
		tmp = Instantiate(CornerTransforms[packIndex], new Vector3(0, 0, 0), Quaternion.Euler(0, 0, 0)) as Transform;
		tmp.SetParent(holderTransform);
		MapData[sizeOfMaze + 1, 0] = -1;
		tmp = Instantiate(CornerTransforms[packIndex], new Vector3(sizeOfMaze + 1, 0, 0), Quaternion.Euler(0, 0, 90)) as Transform;
		tmp.SetParent(holderTransform);
		MapData[0, sizeOfMaze + 1] = -1;
		tmp = Instantiate(CornerTransforms[packIndex], new Vector3(0, sizeOfMaze + 1, 0), Quaternion.Euler(0, 0, 270)) as Transform;
		tmp.SetParent(holderTransform);
		MapData[sizeOfMaze + 1, sizeOfMaze + 1] = -1;
		tmp = Instantiate(CornerTransforms[packIndex], new Vector3(sizeOfMaze + 1, sizeOfMaze + 1, 0), Quaternion.Euler(0, 0, 180)) as Transform;
		tmp.SetParent(holderTransform);
		//Lay vien
		for (int i = 1; i < sizeOfMaze + 1; i++)
		{
			MapData[0, i] = -1;
			tmp = Instantiate(BorderTransforms[packIndex], new Vector3(0, i, 0), Quaternion.Euler(0, 0, 270)) as Transform;
			tmp.SetParent(holderTransform);
			MapData[sizeOfMaze + 1, i] = -1;
			tmp = Instantiate(BorderTransforms[packIndex], new Vector3(sizeOfMaze + 1, i, 0), Quaternion.Euler(0, 0, 90)) as Transform;
			tmp.SetParent(holderTransform);
			MapData[i, 0] = -1;
			tmp = Instantiate(BorderTransforms[packIndex], new Vector3(i, 0, 0), Quaternion.Euler(0, 0, 0)) as Transform;
			tmp.SetParent(holderTransform);
			MapData[i, sizeOfMaze + 1] = -1;
			tmp = Instantiate(BorderTransforms[packIndex], new Vector3(i, sizeOfMaze + 1, 0), Quaternion.Euler(0, 0, 180)) as Transform;
			tmp.SetParent(holderTransform);
		}
		//Generate a random matrix with value from 0 to 99
		int[,] meta = new int[sizeOfMaze + 2, sizeOfMaze + 2];
		for (int i = 1; i < sizeOfMaze + 1; i++)
		{
			for (int j = 1; j < sizeOfMaze + 1; j++)
			{
				// Random weight 0 to 99 per interior cell, used as its priority in the queue.
				meta[i, j] = UnityEngine.Random.Range(0, 100);
				MapData[i, j] = 1;
			}
		}

		//Prime algorithm
		int[] dirx = {0, 1, 0, -1};
		int[] diry = {1, 0, -1, 0};
		PriorityQueue<Vector3> priorityQueue = new PriorityQueue<Vector3>();
		// Opens the start cell and seeds the cells two steps away; z is the direction index used
		// to reach them, 0 for (1,3) and 1 for (3,1).
		MapData[1, 1] = 0;
		priorityQueue.Add(meta[1, 3], new Vector3(1, 3, 0));
		priorityQueue.Add(meta[3, 1], new Vector3(3, 1, 1));
		while (priorityQueue.Count > 0)
		{
			Vector3 v = priorityQueue.RemoveMin();
			int x = (int)v.x;
			int y = (int)v.y;
			int d = (int)v.z;
			// A cell already opened through another path is skipped, which keeps the maze free of
			// loops.
			if (MapData[x, y] == 1)
			{
				//Check 4 xung quanh 
				int count = 0; 
				for (int i = 0; i < 4; i++)
				{
					try{
						if (MapData[x + dirx[i] * 2, y + diry[i] * 2] == 0)
						{
							count++;
						}
					} catch(Exception e) {
					}
				}

				{
					MapData[x, y] = 0;
					// Opens the wall between this cell and the one it came from, one step back
					// along d; from (1,3) with d 0 that is (1,2).
					MapData[x - dirx[d], y - diry[d]] = 0;
					for (int i = 0; i < 4; i++)
					{
						// Cells two steps past the border lie outside MapData; the exception from
						// that lookup is caught and the direction ignored.
						try{
						if (MapData[x + dirx[i] * 2, y + diry[i] * 2] == 1)
						{
							// Queues each wall cell two steps away, keyed by its weight and tagged
							// with direction i; border cells hold -1 and are never queued.
							priorityQueue.Add(meta[x + dirx[i] * 2, y + diry[i] * 2], (new Vector3(x + dirx[i] * 2, y + diry[i] * 2, i)));

						}
						} catch(Exception e) {
						}

					}
				}
			}
		}
		// MapData is complete here; only wall sprites are placed later, frame by frame.
		StartCoroutine(LoadWalls(sizeOfMaze, packIndex, holderTransform));
	}

	IEnumerator LoadWalls(int sizeOfMaze, int packIndex, Transform holderTransform)
	{
		int count = 0;
		// Walks one square shell per order k: row k from (k,1) to (k,k), then column k from
		// (k-1,k) down to (1,k), so walls spread out from (1,1).
		for (int order = 1; order < sizeOfMaze + 1; order++)
		{
			for (int i = order, j = 1; j < i + 1; j++)
			{
				if (MapData[i, j] == 1)
				{
					int rand = UnityEngine.Random.Range(0, 4);
					Transform tf = Instantiate(WallTransforms[packIndex * 4 + rand], new Vector3(i, j, 0), Quaternion.identity) as Transform;
					tf.SetParent(holderTransform);
					count++;
					if (count == MaxWallGenerated)
					{
						count = 0;
						yield return 0;
					}
				}
			}
			for (int j = order, i = order - 1; i > 0; i--)
			{
				if (MapData[i, j] == 1)
				{
					int rand = UnityEngine.Random.Range(0, 4);
					Transform tf = Instantiate(WallTransforms[packIndex * 4 + rand], new Vector3(i, j, 0), Quaternion.identity) as Transform;
					tf.SetParent(holderTransform);
					count++;
					if (count == MaxWallGenerated)
					{
						count = 0;
						yield return 0;
					}
				}
			}
		}
		IsGenerated = true;
		yield return 0;
	}
	#endregion
}
