using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class RuleTests
{
	[Fact]
	public void BuildingDecalIndexIsNeverOneOfTheLastFive ()
	{
		Engine.Reset ();
		GameSettings settings = new GameObject ("GameSettings").AddComponent<GameSettings> ();
		settings.Init ();
		var last = new List<int> ();
		for (int i = 0; i < 200; i++) {
			int index = settings.GetRandomIndex ();
			Assert.InRange (index, 0, 19);
			Assert.DoesNotContain (index, last);
			last.Add (index);
			if (last.Count > 5) last.RemoveAt (0);
		}
	}
}
