using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the game as a person does through the host: commands, input and frames.</summary>
static class Play
{
	public static readonly (int x, int y)[] Directions = { (0, 1), (1, 0), (0, -1), (-1, 0) };

	/// <summary>A first start: no saved progress, IntroScene open.</summary>
	public static void Start(bool adsFree = false)
	{
		File.Delete(Engine.PrefsFile);
		Engine.Reset();
		Host.AdsFree = adsFree;
		Host.Setup();
	}

	public static void Do(string command) => Host.Execute(command);
	public static Player Player => GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
	public static List<GameObject> Named(string name) => Engine.Objects.Where(o => o.name.StartsWith(name)).ToList();
	public static Vector3 Cell(Vector3 v) => new Vector3(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y), 0);

	/// <summary>From a first start with levels up to 'unlocked' open, picks the level in level select and waits for its maze.</summary>
	public static void Level(int index, int unlocked = -1, int starComplete = 0, bool generated = true)
	{
		Start();
		PlayerPrefs.SetInt("LevelComplete", unlocked < 0 ? index : unlocked);
		PlayerPrefs.SetInt("StarComplete", starComplete);
		Do("click Canvas OnContinue");
		Do("click Canvas OnStartLevel " + index);
		for (int i = 0; i < 1500 && (GameManager.Instance.MapData == null || generated && !GameManager.Instance.IsGenerated); i++) Engine.Step();
		Assert.Equal(index, GameManager.Instance.currentLevel);
	}

	public static bool Open(Vector3 c) => GameManager.Instance.MapData[(int)c.x, (int)c.y] == 0;

	/// <summary>Open cells with one open neighbour, the start left out.</summary>
	public static List<Vector3> DeadEnds()
	{
		int size = GameManager.Instance.MapData.GetLength(0);
		return Enumerable.Range(1, size - 2).SelectMany(x => Enumerable.Range(1, size - 2).Select(y => new Vector3(x, y, 0)))
			.Where(c => Open(c) && (c.x, c.y) != (1, 1) && Directions.Count(d => Open(new Vector3(c.x + d.x, c.y + d.y, 0))) == 1).ToList();
	}

	/// <summary>Breadth-first distances over the maze's open cells.</summary>
	public static Dictionary<(int, int), int> Distances(Vector3 from)
	{
		int[,] map = GameManager.Instance.MapData;
		Dictionary<(int, int), int> distance = new Dictionary<(int, int), int> { [((int)from.x, (int)from.y)] = 0 };
		Queue<(int x, int y)> queue = new Queue<(int x, int y)>(distance.Keys);
		while (queue.Count > 0)
		{
			(int x, int y) cell = queue.Dequeue();
			foreach ((int x, int y) next in Directions.Select(d => (cell.x + d.x, cell.y + d.y)))
				if (map[next.x, next.y] == 0 && distance.TryAdd(next, distance[cell] + 1)) queue.Enqueue(next);
		}
		return distance;
	}

	/// <summary>Holds the arrows along the shortest path; stops at the target, on a death or when the player is disabled.</summary>
	public static bool WalkTo(Vector3 target)
	{
		Player player = Player;
		int deaths = PlayerPrefs.GetInt("Deaths");
		Dictionary<(int, int), int> distance = Distances(target);
		for (int i = 0; i < 3000 && player.transform.position != target && player.enabled && PlayerPrefs.GetInt("Deaths") == deaths; i++)
		{
			Vector3 from = Cell(player.transform.position);
			(int x, int y) step = from == target ? (0, 0) : Directions.Where(d => distance.ContainsKey(((int)from.x + d.x, (int)from.y + d.y)))
				.OrderBy(d => distance[((int)from.x + d.x, (int)from.y + d.y)]).FirstOrDefault();
			Engine.SetAxis("Horizontal", step.x);
			Engine.SetAxis("Vertical", step.y);
			Engine.Step();
		}
		Engine.SetAxis("Horizontal", 0);
		Engine.SetAxis("Vertical", 0);
		return player.transform.position == target;
	}
}
