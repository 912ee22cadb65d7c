/*
 * Keeps app-wide static settings: the API base address, the Isbupa flag and a medicine list.
 */
using insuServicePrj.models;
using System.Collections.Generic;

namespace insuServicePrj.service
{
    public class BaseUri
    {
        public static string apiUri { get; set; } = "https://api.example/";
        public static bool Isbupa { get; set; }
        public static List<fileDbModel> medicineList { get; set; }
    }
}
