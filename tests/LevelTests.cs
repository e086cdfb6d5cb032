/*
 * Checks maze generation through the game's own flow. A new game should reach MainScene with an
 * 11-wide map whose open cells can all be reached from (1,1), and whose exit sits on a dead end as
 * far from the start as any other. A level picked from level select is then watched frame by frame
 * while it builds, and its walls, frame, links, items, background and camera are compared with
 * MapData.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class LevelTests
{
	[Fact]
	public void NewGameOpensLevelOnesMaze()
	{
		Start();
		Do("click Canvas OnNewGame");
		// The scene switch and the maze build must both finish within these three simulated
		// seconds for the asserts below to hold.
		Engine.Run(3);

		Assert.Equal("MainScene", Engine.Scene);
		Assert.True(GameManager.Instance.IsGenerated);
		int[,] map = GameManager.Instance.MapData;
		Assert.Equal(11, map.GetLength(0));
		var distance = Distances(new Vector3(1, 1, 0));
		// The breadth-first search from the start must reach every zero cell, so the maze is
		// connected. One walled-off pocket would leave the dictionary smaller than the count of
		// zeros.
		Assert.Equal(map.Cast<int>().Count(v => v == 0), distance.Count);
		Vector3 exit = Named("Exit").Single().transform.position;
		var deadEnds = DeadEnds();
		Assert.Contains(exit, deadEnds);
		// Only the distance is compared, so the exit passes if it ties with another dead end for
		// the farthest one.
		Assert.Equal(deadEnds.Max(c => distance[((int)c.x, (int)c.y)]), distance[((int)exit.x, (int)exit.y)]);
	}

	[Fact]
	public void LevelStartsWithFrameWallsOverFramesAndItemsOnDeadEnds()
	{
		// With generated false, Level returns as soon as MapData exists, so the loop below sees
		// the walls being placed.
		Level(3, generated: false);
		int size = 15, most = 0;
		// Counts walls before each frame and keeps the largest rise, for at most 600 frames or
		// until IsGenerated. For example, counts of 40 and then 55 give 15, which must equal
		// MaxWallGenerated.
		for (int walls = Named("Wall").Count, i = 0; i < 600 && !GameManager.Instance.IsGenerated; i++, walls = Named("Wall").Count)
		{
			Engine.Step();
			most = System.Math.Max(most, Named("Wall").Count - walls);
		}

		Assert.Equal(GameManager.Instance.MaxWallGenerated, most);
		int[,] map = GameManager.Instance.MapData;
		Assert.Equal(map.Cast<int>().Count(v => v == 1), Named("Wall").Count);
		// Level index 3 has 15 inner cells a side, so its frame is 4 × 15 = 60 Border pieces plus
		// four Corner pieces.
		Assert.Equal(4 * size, Named("Border").Count);
		Assert.Equal(4, Named("Corner").Count);
		int open = map.Cast<int>().Count(v => v == 0);
		// Counts open pairs that are side by side, both to the right and upward. A connected maze
		// with N open cells and exactly N - 1 such links has no loops.
		int links = Enumerable.Range(1, size).Sum(x => Enumerable.Range(1, size).Count(y => map[x, y] == 0 && map[x + 1, y] == 0) + Enumerable.Range(1, size).Count(y => map[x, y] == 0 && map[x, y + 1] == 0));
		Assert.Equal(open - 1, links);
		var items = Named("Exit").Concat(Named("Trap")).Concat(Named("Monster1")).Concat(Named("BombPowerUp")).Concat(Named("LightHatPowerUp")).Select(o => o.transform.position).ToList();
		// Distinct makes sure no two of the seven items share a cell. Named matches by prefix, so
		// each kind includes its numbered copies.
		Assert.Equal(1 + 3 + 2 + 1, items.Distinct().Count());
		var deadEnds = DeadEnds();
		Assert.All(items, p => Assert.Contains(p, deadEnds));
		Transform background = Named("Background").Single().transform;
		// With 15 inner cells and 2 frame cells the map is 17 wide, so its centre cell is (8, 8).
		// The background also sits back at z 100.
		Assert.Equal(new Vector3(8, 8, 100), background.position);
		Assert.Equal(3f, background.localScale.x);
		Assert.Equal("Background0", background.GetComponent<SpriteRenderer>().sprite.name);
		// The check compares all three coordinates, so the camera must match the player's z as
		// well.
		Assert.Equal(Play.Player.transform.position, Camera.main.transform.position);
	}
}
