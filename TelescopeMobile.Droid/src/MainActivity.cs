using System;
using TelescopeMobile.Models.service;
using TelescopeMobile.services;

namespace TelescopeMobile.Droid
{
    /// <summary>
    /// MainActivity's part: sets the API address and the device id, then loads the app on the phone
    /// and takes its touches from standard input.
    /// </summary>
    public static class MainActivity
    {
        public static void Main()
        {
            BaseUri.apiUri = Environment.GetEnvironmentVariable("TELESCOPE_API") ?? BaseUri.apiUri;
            BaseUri.deviceID = Environment.GetEnvironmentVariable("TELESCOPE_DEVICE_ID");
            speedTest.speedUri = BaseUri.apiUri + "speed/";
            new TelescopePhone.Phone(() => new App()).Run(Console.In);
        }
    }
}
