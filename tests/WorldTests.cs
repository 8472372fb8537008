using UnityEngine;
using Xunit;

// The rules of the screens' and the map's own parts: the frag limit, the mission list's snap and
// the local spawner.
public class WorldTests : GameTest
{
	[Fact]
	public void FragLimit_IsKeptFromOneToFifty()
	{
		Boot();
		Run("press MultiplayerButton");
		Run("wait 0.5");
		Run("press ServerCreateButton");
		Assert.Equal("1", TextOf("FragLimitText"));
		Run("set FragLimitInput 80");
		Assert.Equal(50, PlayerPrefs.GetInt("FragLimit"));
		Assert.Equal("50", TextOf("FragLimitText"));
		Run("set FragLimitInput 20");
		Assert.Equal(20, PlayerPrefs.GetInt("FragLimit"));
		Run("set FragLimitInput none");
		Assert.Equal(1, PlayerPrefs.GetInt("FragLimit"));
	}

	[Fact]
	public void ScrollSnap_ArrowsStepThroughEveryRowAndWrapRound()
	{
		Boot();
		Run("press PlayButton");
		Run("wait 0.5");
		RectTransform panel = Find<SimpleScrollSnap>().panel;
		Assert.Equal(0f, panel.anchoredPosition.y, 1);
		foreach (float row in new[] { -100f, -200f, -300f, 0f })
		{
			Run("press ListDownButton");
			Run("wait 1");
			Assert.Equal(row, panel.anchoredPosition.y, 1);
		}
		Run("press ListUpButton");
		Run("wait 1");
		Assert.Equal(-300f, panel.anchoredPosition.y, 1);
	}

	[Fact]
	public void LocalSpawner_ThrowsItsResourceOneAtATimeAtItsRate()
	{
		StartMission(0);
		int thrown = 0;
		bool shown = false;
		for (int step = 0; step < 140; step++)
		{
			Run("wait 0.5");
			ObjectLifetime[] debris = Object.FindObjectsOfType<ObjectLifetime>();
			bool now = debris.Length > 0;
			if (now && !shown)
			{
				thrown++;
				// Each one seen thrown, a pooled one too, starts at its full size.
				if (step > 0) Assert.Equal(debris[0].startSize, debris[0].transform.localScale.x);
			}
			shown = now;
			if (step == 40) Assert.True(thrown <= 5);
		}
		Assert.Equal(10, thrown);
	}
}
