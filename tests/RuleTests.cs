/*
 * Checks two rules. Replaying an earlier, already unlocked level keeps LevelComplete and only adds
 * that level's star bit. On level index 14, monsters are placed and move as required: Monster1 and
 * Monster2 on dead ends away from the start, Monster2 only on open cells, and three Monster3
 * crossers each running its own row or column.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class RuleTests
{
	[Fact]
	public void ReplayingAnEarlierLevelKeepsLevelCompleteAndAddsItsStarBit()
	{
		Level(0, unlocked: 3, starComplete: 1 << 2);
		WalkTo(Named("Exit").Single().transform.position);
		// With LevelComplete 3, winning index 0 leaves it at 3. Bit 0 joins bit 2, giving 5.
		Assert.Equal((3, 1 | 1 << 2), (PlayerPrefs.GetInt("LevelComplete"), PlayerPrefs.GetInt("StarComplete")));
		Engine.Run(2);
		// After the win, the next index, 1, loads.
		Assert.Equal(1, GameManager.Instance.currentLevel);
	}

	[Fact]
	public void MonstersSpawnAndMoveWhereTheCodeSays()
	{
		Level(14, generated: false);
		int edge = 26;
		var deadEnds = DeadEnds();
		foreach (GameObject monster in Named("Monster1").Concat(Named("Monster2")))
		{
			Vector3 p = monster.transform.position;
			Assert.Contains(p, deadEnds);
			// The squared distance from (1,1) must be at least 3, which rules out the four cells
			// around the start, including the diagonal (2,2), whose squared distance is 2.
			Assert.True((p.x - 1) * (p.x - 1) + (p.y - 1) * (p.y - 1) >= 3);
		}
		List<Enemy3> crossers = Named("Monster3").Select(o => o.GetComponent<Enemy3>()).ToList();
		Assert.Equal(3, crossers.Count);
		foreach (Enemy3 crosser in crossers)
		{
			Vector3 p = crosser.transform.position;
			// Level index 14 is 25 cells plus the frame, so the frame lies at 0 and 26. Horizontal
			// crossers start at x 0 or 26, on rows 2 to 24.
			Assert.Equal(crosser.isHorizontal, p.x == 0 || p.x == edge);
			Assert.True(crosser.isHorizontal ? p.y >= 2 && p.y < 25 : (p.y == 0 || p.y == edge) && p.x >= 2 && p.x < 25);
		}

		while (!GameManager.Instance.IsGenerated) Engine.Step();
		var lines = crossers.Select(c => c.isHorizontal ? c.transform.position.y : c.transform.position.x).ToList();
		var reached = crossers.Select(_ => new HashSet<float>()).ToList();
		for (int frame = 0; frame < 150; frame++)
		{
			Engine.Step();
			Assert.All(Named("Monster2"), o => Assert.True(Open(Cell(o.transform.position))));
			for (int i = 0; i < 3; i++)
			{
				Vector3 p = crossers[i].transform.position;
				// Each crosser keeps its row or column. Reached collects where it has been along
				// that line, and both ends must appear within 150 frames.
				Assert.Equal(lines[i], crossers[i].isHorizontal ? p.y : p.x);
				reached[i].Add(crossers[i].isHorizontal ? p.x : p.y);
			}
		}
		Assert.All(reached, r => Assert.Superset(new HashSet<float> { 0, edge }, r));
	}
}
