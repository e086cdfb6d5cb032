// The host: does Unity's part for the game's scripts. It registers the five scenes, built in code with
// blank placeholder art, opens IntroScene, runs frames and reads commands from standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	// Letters that 'show' draws for the maze plane, first ones on top; lower case where see-through.
	static readonly (string name, char letter)[] Legend = {
		("Player", 'P'), ("Monster", 'M'), ("Explosion", '*'), ("Bomb", 'O'), ("BombPowerUp", 'B'), ("LightHatPowerUp", 'H'),
		("Trap", 'T'), ("Exit", 'E'), ("LightHatch", 'L'), ("Wall", 'W'), ("Border", 'F'), ("Corner", 'F') };
	/// <summary>The ads-free purchase: unpaid; only a test sets it.</summary>
	public static bool AdsFree;

	public static void Main()
	{
		Setup();
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit") Execute(line);
		Engine.Quit();
	}

	/// <summary>A template with a blank sprite; a box collider of the given size; see-through if hidden.</summary>
	static GameObject Prefab(string name, string tag = "Untagged", float box = 0, bool hidden = false)
	{
		GameObject prefab = Engine.Prefab(name);
		prefab.tag = tag;
		prefab.AddComponent<SpriteRenderer>().sprite = new Sprite(name);
		if (hidden) prefab.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.3f);
		if (box > 0) prefab.AddComponent<Collider2D>().size = new Vector2(box, box);
		return prefab;
	}

	static Transform[] Prefabs(string name, int count, string tag, float box, bool hidden) =>
		Enumerable.Range(0, count).Select(i => Prefab(name + i, tag, box, hidden).transform).ToArray();

	static Sprite[] Sprites(string name) => Enumerable.Range(0, 3).Select(i => new Sprite(name + i)).ToArray();

	static T Make<T>(string name, Transform parent = null) where T : Component, new()
	{
		GameObject gameObject = new GameObject(name);
		gameObject.transform.SetParent(parent);
		return gameObject.AddComponent<T>();
	}

	/// <summary>Registers the scenes in build order and asks for IntroScene; it opens at the end of the first frame.</summary>
	public static void Setup()
	{
		Transform[] fragments = Prefabs("Fragment", 3, "Untagged", 0, false);
		foreach (Transform fragment in fragments) fragment.gameObject.AddComponent<BombFragmentScript>();
		GameObject explosion = Prefab("Explosion", box: 3);
		explosion.AddComponent<BombExplosion>().BombFragmentTransforms = fragments;
		GameObject bomb = Prefab("Bomb");
		bomb.AddComponent<Bomb>().ExplosionTransform = explosion.transform;
		GameObject hatch = Prefab("LightHatch", box: 3);
		hatch.AddComponent<LightHatch>();
		GameObject light = Engine.Prefab("Light");
		light.AddComponent<Light>();
		light.transform.SetParent(hatch.transform);
		GameObject exit = Prefab("Exit", "Exit", 1, true);
		exit.AddComponent<Exit>().PlayerWonTransform = Prefab("PlayerWon").transform;
		GameObject[] monsters = { Prefab("Monster1", "EnemyUnseen", 0.8f, true), Prefab("Monster2", "EnemyUnseen", 0.8f, true), Prefab("Monster3", "EnemyUnseen", 0.8f, true) };
		monsters[1].AddComponent<Enemy2>();
		monsters[2].AddComponent<Enemy3>();
		GameObject bombPowerUp = Prefab("BombPowerUp", "PowerUp", 1, true);
		bombPowerUp.AddComponent<BombPowerUp>();
		GameObject lightHatPowerUp = Prefab("LightHatPowerUp", "PowerUp", 1, true);
		lightHatPowerUp.AddComponent<LightHatPowerUp>();
		Transform[] walls = Prefabs("Wall", 12, "Wall", 1, true);
		Transform[] borders = Prefabs("Border", 3, "BorderCorner", 1, true);
		Transform[] corners = Prefabs("Corner", 3, "BorderCorner", 1, true);
		Transform trap = Prefab("Trap", "Trap", 1, true).transform;
		Transform holder = Engine.Prefab("Holder").transform;

		Engine.AddScene("IntroScene", () =>
		{
			GameManager gameManager = Make<GameManager>("GameManager");
			gameManager.HolderTransform = holder;
			gameManager.WallTransforms = walls;
			gameManager.BorderTransforms = borders;
			gameManager.CornerTransforms = corners;
			gameManager.Enemy1Transform = monsters[0].transform;
			gameManager.Enemy2Transform = monsters[1].transform;
			gameManager.Enemy3Transform = monsters[2].transform;
			gameManager.TrapTransform = trap;
			gameManager.PowerUpTransforms = new[] { bombPowerUp.transform, lightHatPowerUp.transform };
			gameManager.ExitTransform = exit.transform;
			gameManager.LightHatchTransform = hatch.transform;
			Make<SoundManager>("SoundManager").Clips = new[] { "MenuSceneMusic", "ButtonClicked", "BombExploded", "PickUp", "PlayerDeath" }.Select(n => new AudioClip(n)).ToArray();
			Make<AdsManager>("AdsManager").IsAdsFree = AdsFree;
			Make<InputManager>("InputManager");
			Image image = Make<Image>("IntroImage");
			image.color = new Color(1, 1, 1, 0);
			image.gameObject.AddComponent<IntroFade>();
			Make<IntroCinema>("IntroCinema");
		});
		Engine.AddScene("MenuScene", () =>
		{
			Transform canvas = Make<IntroCanvasScript>("Canvas").transform;
			Make<Text>("Continue", canvas).text = "Continue";
		});
		Engine.AddScene("LevelScene", () =>
		{
			Transform canvas = Make<LevelCanvasScript>("Canvas").transform;
			for (int i = 0; i < 15; i++)
			{
				Image image = Make<Image>("Level" + (i + 1), canvas);
				LevelButton button = image.gameObject.AddComponent<LevelButton>();
				button.levelIndex = i;
				button.LevelSprites = Sprites("LevelButton");
				Make<Text>("Text", image.transform).text = (i + 1).ToString();
				Make<Image>("Star", image.transform).gameObject.SetActive(false);
				Make<Image>("Lock", image.transform).gameObject.SetActive(false);
			}
		});
		Engine.AddScene("MainScene", () =>
		{
			Player player = Make<Player>("Player");
			player.gameObject.tag = "Player";
			player.transform.position = new Vector3(1, 1, 0);
			player.BombTransform = bomb.transform;
			player.gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite("Player");
			player.gameObject.AddComponent<Collider2D>().size = new Vector2(0.8f, 0.8f);
			Camera camera = Make<Camera>("Main Camera");
			camera.gameObject.tag = "MainCamera";
			camera.gameObject.AddComponent<CameraFollow>();
			Background background = Make<Background>("Background");
			background.gameObject.AddComponent<SpriteRenderer>();
			background.BackgroundSprites = Sprites("Background");
			Make<Text>("LightHatUI").gameObject.AddComponent<LightHatUI>();
		});
		Engine.AddScene("CreditScene", () => Make<CreditCinema>("CreditCinema"));
		Application.LoadLevel(0);
		Engine.Step();
	}

	public static void Execute(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.FirstOrDefault())
		{
		case "click": Click(words[1], words[2], words.Skip(3).FirstOrDefault()); break;
		case "axis": Engine.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture)); break;
		case "press": Engine.Press(words[1]); Engine.Step(); break;
		case "wait": Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
		case "show": Show(); break;
		case null: break;
		default: Console.WriteLine("commands: click OBJECT METHOD [NUMBER], axis NAME VALUE, press BUTTON, wait SECONDS, show, quit"); break;
		}
	}

	/// <summary>A UI button: waits up to 10 s for a live object of that name with the method, then calls it.</summary>
	static void Click(string name, string method, string number)
	{
		for (int frames = 0; frames <= 300; frames++)
		{
			foreach (Component component in Engine.Objects.Where(o => o.name == name && o.activeInHierarchy).SelectMany(Engine.Components).ToList())
			{
				MethodInfo info = component.GetType().GetMethod(method);
				if (info == null) continue;
				if (frames > 0) Engine.Step(); // the scene that brought it starts before a person can click
				info.Invoke(component, number == null ? null : new[] { Convert.ChangeType(number, info.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) });
				return;
			}
			Engine.Step();
		}
		Console.WriteLine($"no {name} with {method}");
	}

	static void Show()
	{
		int[,] map = Engine.Scene == "MainScene" ? GameManager.Instance.MapData : null;
		for (int y = (map?.GetLength(1) ?? 0) - 1; y >= 0; y--)
		{
			char[] row = Enumerable.Repeat('.', map.GetLength(0)).ToArray();
			int[] top = Enumerable.Repeat(Legend.Length, row.Length).ToArray();
			foreach (GameObject o in Engine.Objects.Where(o => o.activeInHierarchy && Mathf.RoundToInt(o.transform.position.y) == y))
			{
				int x = Mathf.RoundToInt(o.transform.position.x);
				SpriteRenderer sprite = o.GetComponent<SpriteRenderer>();
				int rank = Array.FindIndex(Legend, l => l.name == o.name.Replace("(Clone)", "").TrimEnd("0123456789".ToCharArray()));
				if (rank < 0 || sprite == null || !sprite.enabled || x < 0 || x >= row.Length || rank > top[x]) continue;
				top[x] = rank;
				row[x] = sprite.color.a < 1 ? char.ToLower(Legend[rank].letter) : Legend[rank].letter;
			}
			Console.WriteLine(new string(row));
		}
		foreach (GameObject o in Engine.Objects.Where(o => o.activeInHierarchy && (o.GetComponent<Text>() != null || o.GetComponent<Image>() != null)))
		{
			string path = o.name;
			for (Transform t = o.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
			Image image = o.GetComponent<Image>();
			Console.WriteLine($"ui {path}" + (o.GetComponent<Text>() is Text text ? $" \"{text.text}\"" : "")
				+ (image?.sprite != null ? $" [{image.sprite.name}]" : "") + (image != null && image.color.a < 1 ? $" alpha {image.color.a:0.00}" : ""));
		}
	}
}
