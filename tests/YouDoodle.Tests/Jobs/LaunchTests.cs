using Xunit;

namespace YouDoodle.Tests.Jobs
{
    public class LaunchTests
    {
        [Fact]
        public void LaunchShowsTheMainScreenWithTheDefaultProject()
        {
            AppRun app = new AppRun();
            Assert.Contains("activity shown: MainActivity", app.StartOutput);
            string views = app.Run("views");
            Assert.Contains("AndroidProjectView 768x1024", views);
            Assert.Contains("AndroidColorLayer 768x1024", views);
            Assert.Contains("AndroidDrawLayer 768x1024", views);
        }
    }
}
