using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class StartTests : TestGame
    {
        [Fact]
        public void StartBuildsTheMainMenuAndRunsFrames()
        {
            Run("step 30");
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            Assert.True(Time.frameCount >= 30);
            Run("key Escape", "step 120");
            Assert.True(Shows("CONNECT"));
        }
    }
}
