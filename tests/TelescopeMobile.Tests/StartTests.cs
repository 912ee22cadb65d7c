/*
 * Scripts a headless login against an unreachable address and checks the rendered screen text.
 */
using Xunit;

namespace TelescopeMobile.Tests
{
    public class StartTests
    {
        [Fact]
        public void SignInWithoutInternet_SaysNoConnection()
        {
            // Showing the screen before and after the tap puts both the typed fields and the
            // no-connection result in one captured text.
            var screen = Head.Run("http://127.0.0.1:9/", @"show
            type txt_scode 4033
            type txt_phcode 11656
            tap btn_signIn
            show");
            Assert.Contains("page: Loginfrm", screen);
            Assert.Contains("[txt_scode] (Store Code)", screen);
            Assert.Contains("[txt_scode] 4033", screen);
            Assert.Contains("No Internet Connection", screen);
            Assert.DoesNotContain("page: mainFrm", screen);
            Assert.DoesNotContain("exception:", screen);
        }
    }
}
