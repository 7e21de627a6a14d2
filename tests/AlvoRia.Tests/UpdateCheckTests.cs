using System;
using System.Text;
using AlvoRia.Sign.Common;
using Xunit;

namespace AlvoRia.Tests
{
    [Collection("machine")]
    public class UpdateCheckTests
    {
        [Fact]
        public void ShallIDownloadTheLatest_OnlyWhenTheLatestIsNewer()
        {
            var local = new Version("1.0.0.0");
            // 1.0.1 wins on its build part, 1 against 0.
            Assert.True(Information.ShallIDownloadTheLatest(local, new Version("1.0.1")));
            Assert.False(Information.ShallIDownloadTheLatest(local, new Version("1.0.0.0")));
            Assert.False(Information.ShallIDownloadTheLatest(local, new Version("0.9")));
        }

        [Fact]
        public void GetLatestVersion_ReadsTheUpdateServer_AndGivesZeroWhenNothingAnswers()
        {
            using (Machine.Serve(path => path == "/version.txt" ? Encoding.ASCII.GetBytes("2.5.1\n") : null))
                Assert.Equal(new Version(2, 5, 1), Information.GetLatestVersion());
            // The server is closed by now, so the request fails and the error path returns
            // 0.0.0.0.
            Assert.Equal(new Version("0.0.0.0"), Information.GetLatestVersion());
        }
    }
}
