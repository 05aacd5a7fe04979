using Xunit;

namespace Game.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void LevelOneBecomesPlayable()
        {
            using (Driver game = new Driver())
            {
                game.PlayLevel(1, 1);
                Assert.Equal("0", game.Show("ScoreLabel UILabel.text"));
            }
        }
    }
}
