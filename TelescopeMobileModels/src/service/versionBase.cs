/*
 * Supplies the app's current version numbers and store links as fixed values, in a new
 * versionModel on each call.
 */
using System;

namespace TelescopeMobile.Models.service
{
    public class versionBase
    {
        public versionModel current_ver()
        {
            return new versionModel
            {
                android_ver = 1.018,
                ios_ver=1.018,
                android_link= "https://play.google.com/store/apps/details?id=com.telescope_web",
                ios_link= "",
                web_ver=1.018
            };
        }

        /// <summary>
        /// Nested class, so outside code names it versionBase.versionModel.
        /// </summary>
        public class versionModel
        {
            public double android_ver { get; set; }
            public String android_link { get; set; }
            public double ios_ver { get; set; }
            public string ios_link { get; set; }
            public double web_ver { get; set; }
        }
    }
}
