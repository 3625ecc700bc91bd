using Xunit;

public class BootTests
{
	[Fact]
	public void Offline_start_reaches_the_menu()
	{
		using var game = new GameRun();
		Assert.True(game.WaitFor("TitleScene"));
		game.Do("wait 2");
		game.Do("tap ok");
		game.Do("tap start");
		Assert.True(game.WaitFor("MenuScene"));
	}
}
