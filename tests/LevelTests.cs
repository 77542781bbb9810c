using UnityEngine;
using Xunit;

public class LevelTests : GameTest {
	[Fact]
	public void J2_LevelStartShowsGoThenHidesItAndReadsTheLevelFromTheSceneName () {
		Game_State.current_level = 3;
		Level();
		Engine.Step();
		TextMesh countdown = GameObject.Find("countdown").GetComponent<TextMesh>();
		Assert.Equal("GO!", countdown.text);
		Assert.Equal(1, Game_State.current_level);
		Run(1f);
		Assert.False(countdown.gameObject.activeSelf);
	}
}
