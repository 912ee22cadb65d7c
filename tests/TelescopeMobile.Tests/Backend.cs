using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;

namespace TelescopeMobile.Tests
{
    /// <summary>The server replacement with a fresh seed, on a free port of this machine.</summary>
    sealed class Backend : IDisposable
    {
        readonly WebApplication app = TelescopeServer.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });

        public Backend()
        {
            // The phone's loop and the server share this process's thread pool: start with enough threads.
            System.Threading.ThreadPool.SetMinThreads(64, 64);
            app.StartAsync().GetAwaiter().GetResult();
        }

        public string Url => app.Urls.First().TrimEnd('/') + "/";

        /// <summary>Runs the head against this server.</summary>
        public string Run(string touches, string deviceId = null) => Head.Run(Url, touches, deviceId);

        public const string SignIn = "type txt_scode 4033\ntype txt_phcode 11656\ntap btn_signIn\n";

        public void Dispose() => app.StopAsync().GetAwaiter().GetResult();
    }
}
