using Xunit;

namespace Tests
{
    public class StartTests : SceneTest
    {
        [Fact]
        public void Start()
        {
            Open();
            Player player = Find<Player>();
            Assert.NotNull(player.UnitController);
            Assert.Equal(5, player.units.Count);
            Assert.All(player.units, u => Assert.Equal(0f, u.NavMeshAgent.velocity.magnitude));
            Assert.Contains("selection [] panel BaseUnit icons 0", Run("print"));
        }
    }
}
