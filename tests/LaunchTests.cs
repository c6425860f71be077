using Xunit;

public class LaunchTests
{
    [Fact]
    public void LaunchShowsTheIdleScreenWithScoresAndCoins()
    {
        using (var game = new GameRun())
        {
            var output = game.Run("wait 5\nscreen");
            Assert.Contains("游戏启动完成", output);
            Assert.Contains("UI_Idle", output);
            Assert.Contains("*text_best [text=\"0.0\"]", output);
            Assert.Contains("*text_top [text=\"0.0\"]", output);
            Assert.Contains("*text_coin [text=\"0\"]", output);
        }
    }
}
