// Stand-in for the backend's rules: the data in memory and every answer
// computed from it, with the project's own helpers where they do the work.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using db.Service;
using insuranceServicePrj.service;
using insuServicePrj.service;
using TelescopeMobile.Models;
using TelescopeMobile.Models.authmodels;
using TelescopeMobile.Models.msg;
using TelescopeMobile.Models.service;

namespace TelescopeServer
{
    /// <summary>
    /// Keeps the seed as mutable lists and answers each route by querying them. The constructor
    /// turns the seed's offsets into current dates, using Month for yyyyMM values and dateToint for
    /// the rest. It also numbers archive rows from 1 and sets each stand's shelf_qty_now to its
    /// item count. Compound keys arrive as one string, split on commas or cut at fixed widths with
    /// the store code in the first four characters. An item is expired when its yyyyMM is at or
    /// before this month, and a stand is updated when update_date is at least dateToint(-60).
    /// </summary>
    public class Store
    {
        readonly Seed seed;
        readonly List<stores_users> users;
        readonly List<shelfes_data> stands;
        readonly List<standData> standItems;
        readonly List<standData> oldRecords = new List<standData>();
        readonly List<stores_archive> archive;
        readonly List<recall_model> recalls;
        readonly List<priceUpdateHistory> priceChanges;
        readonly List<app_msg> messages;
        readonly List<readed_users> readMessages = new List<readed_users>();
        readonly List<mood> moods = new List<mood>();
        readonly List<fridgeSheet> fridgeSheets = new List<fridgeSheet>();
        readonly Dictionary<int, string> images = new Dictionary<int, string>();
        readonly dateToInt dates = new dateToInt();

        public Store(Seed seed)
        {
            this.seed = seed;
            users = seed.users.ToList();
            stands = seed.stands.Select(s => { s.update_date = dates.dateToint(s.update_days); return (shelfes_data)s; }).ToList();
            standItems = seed.standItems.Select(i =>
            {
                i.exp_date = Month(i.exp_months);
                i.addn_date = dates.dateToint(i.addn_days);
                return (standData)i;
            }).ToList();
            foreach (var s in stands) s.shelf_qty_now = standItems.Count(i => i.shelf_barcode == s.shelf_barcode);
            int id = 0;
            archive = seed.archive.Select(a => { a.Id = ++id; a.expDate = Month(a.exp_months); return (stores_archive)a; }).ToList();
            recalls = seed.recalls.ToList();
            priceChanges = seed.priceChanges.Select(p => { p.updateDate = dates.dateToint(p.update_days); return (priceUpdateHistory)p; }).ToList();
            messages = seed.messages.Select(m => { m.msg_exp_date = dates.dateToint(m.exp_days); return (app_msg)m; }).ToList();
        }

        static int Month(int months) => Convert.ToInt32(DateTime.Now.AddMonths(months).ToString("yyyyMM"));
        static int ThisMonth => Month(0);
        static bool Expired(int yyyyMM) => yyyyMM <= ThisMonth;
        bool Updated(shelfes_data s) => s.update_date >= dates.dateToint(-60);
        double UpdatedPercent(List<shelfes_data> stands) => stands.Count == 0 ? 0 : 100.0 * stands.Count(Updated) / stands.Count;
        static string[] Parts(string key) => key.Split(',');
        static int Int(string text) => Convert.ToInt32(text, CultureInfo.InvariantCulture);
        static string Text(double value) => value.ToString(CultureInfo.InvariantCulture);

        // ---- users and messages ----

        public AuthModel Login(string key)
        {
            var p = Parts(key);
            var user = users.FirstOrDefault(u => u.store_code.ToString() == p[0] && p.Length > 1 && u.emp_id.ToString() == p[1]);
            if (user == null) return null;
            if (!user.loginPerm) return new AuthModel { isAuthenticated = false, store_id = user.store_code, emp_id = user.emp_id };
            return new AuthModel
            {
                isAuthenticated = true,
                Token = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N"),
                ExpiresON = dates.datetimeToInt(1),
                store_id = user.store_code,
                emp_id = user.emp_id,
                store_meta_data = seed.stores.FirstOrDefault(s => s.store_code == user.store_code),
            };
        }

        public bool AddUser(stores_users user)
        {
            if (seed.stores.All(s => s.store_code != user.store_code)) return false;
            if (users.Any(u => u.store_code == user.store_code && u.emp_id == user.emp_id)) return false;
            user.Id = users.Max(u => u.Id) + 1;
            users.Add(user);
            return true;
        }

        public bool IsAdmin(string deviceId) => seed.adminDevices.Contains(deviceId);

        /// <summary>Key: store (4) + mood (1) + yyyyMMdd (8) + employee.</summary>
        public string Mood(string key)
        {
            if (key.Length < 14) return null;
            var row = new mood { id = moods.Count + 1, store_code = Int(key.Substring(0, 4)), mood_code = Int(key.Substring(4, 1)), moodDate = Int(key.Substring(5, 8)), emp_id = Int(key.Substring(13)) };
            if (!seed.moodReplies.TryGetValue(row.mood_code, out var reply)) return null;
            moods.Add(row);
            return reply;
        }

        public app_msg News(string key)
        {
            var p = Parts(key);
            int store = Int(p[0]), emp = Int(p[1]);
            var msg = messages.OrderByDescending(m => m.id).FirstOrDefault(m => m.msg_exp_date >= dates.dateToint(0)
                && readMessages.Count(r => r.msg_code == m.id && r.user_id == emp && r.store_code == store) < m.repeat_show_no);
            if (msg != null)
                readMessages.Add(new readed_users { id = readMessages.Count + 1, msg_code = msg.id, user_id = emp, store_code = store, store_name = seed.stores.FirstOrDefault(s => s.store_code == store)?.store_name });
            return msg;
        }

        public List<item_Knowledge> Knowledge() => seed.knowledge;

        // ---- statistics (admin devices) ----

        public object TopStores() => seed.stores.Select(s => new
        {
            s.store_code, s.store_name, store_reg = s.region,
            store_qty = archive.Count(a => a.store_code == s.store_code),
        }).ToList();

        public object Registrations() => users.Select(u =>
        {
            var s = seed.stores.FirstOrDefault(x => x.store_code == u.store_code);
            return new { u.Id, u.store_code, u.emp_id, u.emp_Type, u.device, s?.region, s?.store_name };
        }).ToList();

        public List<stores_status> StoresStatus() => seed.stores.Select(s =>
        {
            var own = stands.Where(x => x.store_code == s.store_code).ToList();
            var items = standItems.Where(i => i.storeCode == s.store_code).ToList();
            double percent = UpdatedPercent(own);
            double past = own.Sum(x => x.shelf_qty_past);
            return new stores_status
            {
                store_code = s.store_code, store_name = s.store_name, store_region = s.region,
                qty_all = items.Count, qty_expire = items.Count(i => Expired(i.exp_date)),
                update_percent = percent, update_progress = percent / 100,
                check_acuracy = past == 0 ? 0 : own.Sum(x => x.shelf_qty_now) / past * 100,
            };
        }).ToList();

        // ---- items ----

        public ShopItem FindItem(string code)
        {
            bool number = double.TryParse(code, NumberStyles.Float, CultureInfo.InvariantCulture, out var n);
            return seed.items.FirstOrDefault(i => i.rms_code.ToString() == code || number && (i.rms_code == n || i.Nat_barcode == n
                || double.TryParse(i.Gtin_barcode, NumberStyles.Float, CultureInfo.InvariantCulture, out var g) && g == n));
        }

        ShopItem ByRms(string rms) => seed.items.FirstOrDefault(i => i.rms_code.ToString() == rms);

        public string ImageOf(string rms)
        {
            var item = ByRms(rms);
            if (item == null) return null;
            lock (images)
                if (images.TryGetValue(item.rms_code, out var cached)) return cached;
            var link = new loadItemImage().imgLink(item.rms_code, item.eng_name);
            lock (images) images[item.rms_code] = link;
            return link;
        }

        public string ShopPriceOf(string rms)
        {
            var item = ByRms(rms);
            return item == null ? null : new loadItemImage().srchItemPrice(item.rms_code, item.eng_name);
        }

        /// <summary>The shop copy's product page for an item code or a name slug.</summary>
        public ShopItem ShopPage(string slug) => seed.items.FirstOrDefault(i => i.shopPage == slug);

        public bool HasPhoto(string rms) => ByRms(rms)?.photo == true;

        // ---- expire archive ----

        public void SaveToArchive(List<stores_archive> rows)
        {
            foreach (var r in rows) { r.Id = archive.Count == 0 ? 1 : archive.Max(a => a.Id) + 1; archive.Add(r); }
        }

        static archiveItems_WithImage WithImage(stores_archive a) => new archiveItems_WithImage
        {
            Id = a.Id, RMS = a.RMS, item_name_en = a.item_name_en, item_name_ar = a.item_name_ar,
            GTINorBarcode = a.GTINorBarcode, expDate = a.expDate, CatName = a.CatName,
        };

        /// <summary>Key: store,yyyyMM,category,0; or 888,0,0,1 (the trend) or 999,0,0,1 (OPEX).</summary>
        public List<archiveItems_WithImage> ReturnMonth(string key)
        {
            var p = Parts(key);
            if (p[0] == "999")
                return archive.Where(a => a.store_code == 999).Select(WithImage).ToList();
            if (p[0] == "888")
            {
                var window = archive.Where(a => a.store_code != 999 && a.expDate >= ThisMonth && a.expDate <= Month(2)).ToList();
                return window.GroupBy(a => a.RMS).Select(g =>
                {
                    var row = WithImage(g.OrderBy(a => a.expDate).First());
                    row.itemTrend = g.Sum(a => new trendCalc().trendFactor(a.expDate));
                    row.imageURL = ImageOf(row.RMS.ToString());
                    return row;
                }).ToList();
            }
            int store = Int(p[0]), month = Int(p[1]), cat = Int(p[2]);
            var catName = new catName().get_CatName(cat);
            return archive.Where(a => (store == 0 ? a.store_code != 999 : a.store_code == store) && a.expDate == month
                && (cat == 0 || a.CatName == catName)).Select(WithImage).ToList();
        }

        public List<archiveItems_WithImage> History(string code)
        {
            var item = FindItem(code);
            return item == null ? null : archive.Where(a => a.RMS == item.rms_code).OrderByDescending(a => a.Id).Select(WithImage).ToList();
        }

        public List<fridgeSheet> FridgeItems() => seed.items.Where(i => i.eng_name.ToLower().Contains("refrigerator"))
            .Select(i => new fridgeSheet { RMS = i.rms_code, item_name_en = i.eng_name, item_name_ar = i.ar_name, GTINorBarcode = i.Nat_barcode ?? 0 }).ToList();

        public bool FridgeList(List<fridgeSheet> rows)
        {
            if (rows == null || rows.Count == 0) return false;
            foreach (var r in rows) { r.Id = fridgeSheets.Count + 1; fridgeSheets.Add(r); }
            return true;
        }

        // ---- stands ----

        /// <summary>"store,code" or store (4 digits) + code.</summary>
        public shelfes_data Stand(string key)
        {
            var p = Parts(key);
            string store = p.Length > 1 ? p[0] : key.Substring(0, Math.Min(4, key.Length));
            string code = p.Length > 1 ? p[1] : key.Substring(store.Length);
            return stands.FirstOrDefault(s => s.store_code.ToString() == store && s.shelf_barcode.ToString() == code);
        }

        public List<store_items> ShelfItems(string key) => ShelfData(key)?.Cast<store_items>().ToList();

        public List<standData> ShelfData(string key)
        {
            var stand = Stand(key);
            return stand == null ? null : standItems.Where(i => i.shelf_barcode == stand.shelf_barcode).Select(Colored).ToList();
        }

        standData Colored(standData i)
        {
            i.colorItem = Expired(i.exp_date) ? "#FFCDD2" : "#C8E6C9";
            i.recall_note = recalls.LastOrDefault(r => r.rms == i.RMS)?.recall_reason;
            return i;
        }

        public List<standData> OldRecords(string code) => oldRecords.Where(i => i.shelf_barcode.ToString() == code).ToList();

        public bool AddStandItem(standData item)
        {
            var stand = stands.FirstOrDefault(s => s.shelf_barcode == item.shelf_barcode);
            if (stand == null) return false;
            item.Id = standItems.Concat(oldRecords).Select(i => i.Id).DefaultIfEmpty(0).Max() + 1;
            standItems.Add(item);
            stand.update_date = dates.dateToint(0);
            stand.shelf_qty_now = standItems.Count(i => i.shelf_barcode == stand.shelf_barcode);
            return true;
        }

        public bool ClearStand(string key)
        {
            var stand = Stand(key);
            if (stand == null) return false;
            var moved = standItems.Where(i => i.shelf_barcode == stand.shelf_barcode).ToList();
            standItems.RemoveAll(moved.Contains);
            oldRecords.AddRange(moved);
            stand.shelf_qty_past = moved.Count;
            stand.shelf_qty_now = 0;
            return true;
        }

        public bool RemoveStandItem(store_items item) => standItems.RemoveAll(i => i.Id == item.Id) > 0;

        /// <summary>Body and route: store (4 digits) + stand code; the 5th digit of the code is its category.</summary>
        public bool RecreateStand(string storeAndCode)
        {
            string store = storeAndCode.Substring(0, 4), code = storeAndCode.Substring(4);
            if (code.Length < 5 || !int.TryParse(code, out var barcode)) return false;
            var stand = stands.FirstOrDefault(s => s.shelf_barcode == barcode);
            if (stand == null) stands.Add(stand = new shelfes_data { Id = stands.Count + 1, shelf_barcode = barcode, store_code = Int(store) });
            stand.category = Int(code.Substring(4, 1));
            stand.update_date = dates.dateToint(0);
            return true;
        }

        public bool NewStand(shelfes_data stand)
        {
            if (stands.Any(s => s.shelf_barcode == stand.shelf_barcode)) return false;
            stand.Id = stands.Count + 1;
            stands.Add(stand);
            return true;
        }

        /// <summary>Body: category,amount,store,random. Creates the stands store + category + next number.</summary>
        public bool PrintQr(string body)
        {
            var p = Parts(body);
            int cat = Int(p[0]), amount = Int(p[1]);
            if (cat < 1 || amount < 1) return false;
            string prefix = p[2] + p[0];
            long printCode = Convert.ToInt64(body.Replace(",", ""));
            int next = stands.Select(s => s.shelf_barcode.ToString()).Where(c => c.StartsWith(prefix) && c.Length > prefix.Length)
                .Select(c => Int(c.Substring(prefix.Length))).DefaultIfEmpty(0).Max();
            for (int i = 1; i <= amount; i++)
            {
                int code = Int(prefix + (next + i));
                stands.Add(new shelfes_data
                {
                    Id = stands.Count + 1, store_code = Int(p[2]), shelf_barcode = code, category = cat,
                    update_date = dates.dateToint(0), printCode = printCode, qrcodeImg = new qrCreate().createQR(code),
                });
            }
            return true;
        }

        public bool RecreateQr(List<shelfes_data> rows)
        {
            bool any = false;
            foreach (var row in rows)
            {
                var stand = stands.FirstOrDefault(s => s.shelf_barcode == row.shelf_barcode);
                if (stand == null) continue;
                stand.printCode = row.printCode;
                stand.qrcodeImg = new qrCreate().createQR(stand.shelf_barcode);
                any = true;
            }
            return any;
        }

        /// <summary>Key: store (4 digits) + employee.</summary>
        public category_showlist StoreCard(string key)
        {
            int store = Int(key.Substring(0, 4));
            var own = stands.Where(s => s.store_code == store).ToList();
            var items = standItems.Where(i => i.storeCode == store).ToList();
            double percent = UpdatedPercent(own);
            return new category_showlist
            {
                shelf_itmNo = items.Count,
                shelf_expNo = items.Count(i => Expired(i.exp_date)),
                shelf_color = percent.ToString("0", CultureInfo.InvariantCulture) + " %",
                shelf_qty_past = own.Sum(s => s.shelf_qty_past),
                shelf_qty_now = own.Sum(s => s.shelf_qty_now),
                archive_all_items = archive.Count(a => a.store_code == store),
                archive_exp_thismonth = archive.Count(a => a.store_code == store && a.expDate == ThisMonth),
            };
        }

        /// <summary>Key: store (4 digits) + category.</summary>
        public List<category_showlist> CategoryStands(string key)
        {
            int store = Int(key.Substring(0, 4)), cat = Int(key.Substring(4));
            return stands.Where(s => s.store_code == store && s.category == cat).Select(s =>
            {
                var items = standItems.Where(i => i.shelf_barcode == s.shelf_barcode).ToList();
                return new category_showlist
                {
                    shelf_barcode = s.shelf_barcode, shelf_lastupdate = s.update_date.ToString(),
                    shelf_itmNo = items.Count, shelf_expNo = items.Count(i => Expired(i.exp_date)),
                    shelf_color = Updated(s) ? "#C8E6C9" : "#FFCDD2",
                    shelf_qty_past = s.shelf_qty_past, shelf_qty_now = s.shelf_qty_now,
                    Check_accurate = Text(s.shelf_qty_past == 0 ? 0 : Math.Round(100.0 * s.shelf_qty_now / s.shelf_qty_past, 2)),
                };
            }).ToList();
        }

        public static_results Statics(string key)
        {
            var own = stands.Where(s => s.store_code.ToString() == key).ToList();
            int all(int cat) => own.Count(s => s.category == cat);
            int updated(int cat) => own.Count(s => s.category == cat && Updated(s));
            return new static_results
            {
                qty_stands_store = own.Count, qty_stand_updated_store = own.Count(Updated),
                qty_beauty = all(1), qty_beauty_updated = updated(1), qty_FMCG = all(2), qty_FMCG_updated = updated(2),
                qty_Med = all(3), qty_Med_updated = updated(3), qty_MomBaby = all(4), qty_MomBaby_updated = updated(4),
                qty_wellness = all(5), qty_wellness_updated = updated(5), qty_backstore = all(6), qty_backstore_updated = updated(6),
            };
        }

        // ---- recalls and price changes ----

        public void AddRecalls(List<recall_model> rows)
        {
            foreach (var r in rows) { r.id = recalls.Select(x => x.id).DefaultIfEmpty(0).Max() + 1; recalls.Add(r); }
        }

        public List<recall_model> RecallList(string key)
        {
            if (key == "all") return recalls.ToList();
            int rms = FindItem(key)?.rms_code ?? (int.TryParse(key, out var n) ? n : -1);
            var found = recalls.Where(r => r.rms == rms).ToList();
            return found.Count == 0 ? null : found;
        }

        public List<store_items> RecallLocations(string store) =>
            standItems.Where(i => i.storeCode.ToString() == store && recalls.Any(r => r.rms == i.RMS)).Cast<store_items>().ToList();

        public List<store_items> ExpiredItems(string store) =>
            standItems.Where(i => i.storeCode.ToString() == store && Expired(i.exp_date)).Cast<store_items>().ToList();

        public void AddPriceBatch(List<priceUpdateHistory> rows)
        {
            int code = priceChanges.Select(p => p.pricecode).DefaultIfEmpty(0).Max() + 1;
            foreach (var r in rows) { r.id = priceChanges.Select(p => p.id).DefaultIfEmpty(0).Max() + 1; r.pricecode = code; priceChanges.Add(r); }
        }

        public object PriceBatches() => priceChanges.GroupBy(p => p.pricecode)
            .Select(g => new { pricecode = g.Key, updateDate = g.Max(p => p.updateDate) }).ToList();

        public List<priceUpdateHistory> PriceBatch(string code) => priceChanges.Where(p => p.pricecode.ToString() == code).ToList();

        public priceUpdateHistory PriceChangeOf(string code) =>
            priceChanges.Where(p => p.valid && (p.barcode == code || p.rms.ToString() == code)).OrderByDescending(p => p.id).FirstOrDefault();

        // ---- insurance ----

        /// <summary>Key: rms,units a day,days,bupa. Packs of the medicine for the course.</summary>
        public string Dose(string key)
        {
            var p = Parts(key);
            if (p.Length < 4 || !double.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var units)
                || !double.TryParse(p[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var days) || !bool.TryParse(p[3], out var bupa))
                return null;
            var med = new readMedicinceList().medicineList().FirstOrDefault(m => m.rms.ToString() == p[0]);
            if (med == null) return null;
            var calc = new CalculateService();
            double packs = med.medicine_type switch
            {
                "insulin" => calc._insulinCalculate(med.units, units, days),
                "drops" => calc._DropsCalculate(med.units, units, days),
                _ => calc._TabletCalculate(med.units, units, days),
            };
            return calc.accurateDose(packs, med.medicine_type == "antibiotic", bupa).ToString();
        }
    }
}
