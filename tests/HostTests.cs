/*
 * Starts the game and checks that the splash screen leads into the lobby, and that tapping the
 * Shot Derby button replaces the lobby with the Shot Derby lobby.
 */
using UnityEngine;
using Xunit;

public class HostTests
{
	[Fact]
	public void TheProgramStepsFromTheSplashIntoTheLobbyAndTheShotDerbyLobby()
	{
		TestGame.Start();
		string splash = TestGame.Output();
		Assert.Contains("Screen_Splash", splash);
		Assert.Contains("2. Game", splash);
		Assert.True(TestGame.Find<UI_Lobby>().gameObject.activeInHierarchy);
		Assert.Null(TestGame.Find<UI_ShotDerby>());

		TestGame.Do("tap UI_Lobby.ButtonDelegate_ShotDerby", "wait 0.2");
		Assert.True(TestGame.Find<UI_ShotDerby>().gameObject.activeInHierarchy);
		Assert.Null(TestGame.Find<UI_Lobby>());
	}
}
