/*
 * Boots the game through the harness and checks that it ends in the menu state on the map stage
 * with input enabled, after logging stage registration, the start checkpoint, menu music and the
 * camera intro.
 */
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void BootEndsOnTheMapWithInputOn()
	{
		TestGame.Boot();
		GameManager gm = GameManager.GetInstance;
		Assert.Equal(GameManager.GameStates.Menu, gm.GameState);
		Assert.IsType<StageMap>(gm.GetCurrentStage);
		Assert.True(InputManager.GetInstance().m_inputEnabled);
		Assert.True(TestGame.Logged("Stage registered: Menu"));
		Assert.True(TestGame.Logged("TestFlight checkpoint passed: Start"));
		Assert.True(TestGame.Logged("audio play 'music_menu'"));
		Assert.True(TestGame.Logged("animation play CameraIntro"));
	}
}
