using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TelescopeMobile.Tests
{
    /// <summary>
    /// Runs the head (MainActivity) on the stand-in phone with a script of typed touches and
    /// returns what the phone printed.
    /// </summary>
    static class Head
    {
        public static string Run(string api, string touches, string deviceId = null)
        {
            Environment.SetEnvironmentVariable("TELESCOPE_API", api);
            Environment.SetEnvironmentVariable("TELESCOPE_DEVICE_ID", deviceId);
            var stdout = Console.Out;
            var screen = new StringWriter();
            Console.SetOut(screen);
            Console.SetIn(new StringReader(touches.Replace("\n            ", "\n")));
            try { Droid.MainActivity.Main(); }
            finally { Console.SetOut(stdout); }
            return screen.ToString();
        }
    }
}
