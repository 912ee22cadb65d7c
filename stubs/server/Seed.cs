// Stand-in for the backend's database: the seed rows (stubs/server/seed.json). Dates in the seed
// are offsets from today, so the data stays current.
using System.Collections.Generic;
using TelescopeMobile.Models;
using TelescopeMobile.Models.msg;

namespace TelescopeServer
{
    /// <summary>An item of the item master, with its page on the shop copy, if any.</summary>
    public class ShopItem : item_data
    {
        public string shopPage { get; set; }
        public string shopPrice { get; set; }
        public string shopOldPrice { get; set; }
        public bool photo { get; set; }
    }

    public class SeedMessage : app_msg { public int exp_days { get; set; } }
    public class SeedStand : shelfes_data { public int update_days { get; set; } }
    public class SeedStandItem : standData { public int exp_months { get; set; } public int addn_days { get; set; } }
    public class SeedArchive : stores_archive { public int exp_months { get; set; } }
    public class SeedPriceChange : priceUpdateHistory { public int update_days { get; set; } }

    public class Seed
    {
        public List<stores_metadata> stores { get; set; }
        public List<stores_users> users { get; set; }
        public List<ShopItem> items { get; set; }
        public List<item_Knowledge> knowledge { get; set; }
        public List<SeedMessage> messages { get; set; }
        public List<string> adminDevices { get; set; }
        public Dictionary<int, string> moodReplies { get; set; }
        public List<SeedStand> stands { get; set; }
        public List<SeedStandItem> standItems { get; set; }
        public List<SeedArchive> archive { get; set; }
        public List<recall_model> recalls { get; set; }
        public List<SeedPriceChange> priceChanges { get; set; }
    }
}
