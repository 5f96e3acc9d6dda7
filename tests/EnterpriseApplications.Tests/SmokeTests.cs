using Xunit;

namespace EnterpriseApplications.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void BuildRuns() => Assert.True(true);
    }
}
