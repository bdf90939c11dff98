using Xunit;

namespace App.Tests
{
    /// <summary>The dubbing app (scene UIDemo), jobs A1–A11 of shared/jobs/jobs-A.md.</summary>
    public class DubbingAppTests : AppTest
    {
        [Theory]
        [InlineData(0, "3", "Canvas/Register")]
        [InlineData(1, "0", "Canvas/SelectUI")]
        [InlineData(1, "3", "Canvas/StartUI")]
        public void LaunchRoutesByUserInit(int isBind, string level, string shown)
        {
            Reply("api/user/init", Ok(new { user_level = level, is_bind = isBind }));
            Start("UIDemo");
            Assert.True(Shown(shown), Show());
            Assert.Equal(shown == "Canvas/StartUI", Shown("Canvas/MenuUI"));
            Assert.Equal("stub-device", Sent("api/user/init")[0].Headers["ACCESS-TOKEN"]);
            Assert.Equal("windows", Sent("api/user/init")[0].Field("app_assetbundle"));
        }
    }
}
