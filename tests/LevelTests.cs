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
		Engine.Run(3);

		Assert.Equal("MainScene", Engine.Scene);
		Assert.True(GameManager.Instance.IsGenerated);
		int[,] map = GameManager.Instance.MapData;
		Assert.Equal(11, map.GetLength(0));
		var open = Enumerable.Range(0, 11).SelectMany(x => Enumerable.Range(0, 11).Select(y => (x, y))).Where(c => map[c.x, c.y] == 0).ToList();
		var distance = Distances(new Vector3(1, 1, 0));
		Assert.Equal(open.Count, distance.Count);
		Vector3 exit = Named("Exit").Single().transform.position;
		var deadEnds = open.Where(c => c != (1, 1) && Distances(new Vector3(c.x, c.y, 0)).Count(d => d.Value == 1) == 1).ToList();
		Assert.Contains(((int)exit.x, (int)exit.y), deadEnds);
		Assert.Equal(deadEnds.Max(c => distance[c]), distance[((int)exit.x, (int)exit.y)]);
	}
}
