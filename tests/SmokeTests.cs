using Xunit;

namespace Tests
{
    public class SmokeTests
    {
        [Fact]
        public void MenuOpens()
        {
            Scene.Load(0);
            Scene.Run(0.2f);
            Assert.True(Scene.Printed("[sound] Soundtrack_Menu"));
        }
    }
}
