/*
 * Each test drives the phone head through a typed script of touches against its own fresh Backend
 * server, then asserts on the text the phone printed. These tests cover the admin board, recalls,
 * price changes, price history, price tags, the fridge sheet, knowledge, dose calculation and the
 * links the main screen opens. Assertions cut the output at headers starting with "==", so they
 * can check one rendering of one screen. Some tests also call the server's HTTP API directly, to
 * confirm what a screen saved. Since each test builds its own Backend, data written in one test
 * does not reach another.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace TelescopeMobile.Tests
{
    /// <summary>Admin board, recalls, price changes, price tags, fridge sheet, knowledge, doses and links.</summary>
    public class AdminAndPriceJobsTests
    {
        /// <summary>
        /// Returns the text from the final occurrence of mark onward, so an assertion sees only the
        /// latest rendering of a screen; if mark is missing, LastIndexOf gives -1 and Substring
        /// throws, which fails the test.
        /// </summary>
        static string Last(string screen, string mark) => screen.Substring(screen.LastIndexOf(mark, StringComparison.Ordinal));

        [Fact]
        public void AdminBoard_OnAnAdminDevice_RecallsAndPriceChanges()
        {
            using var server = new Backend();
            var csv = Path.GetTempFileName();
            // One well-formed price row: the sixth field 14.75 is the old price and the seventh
            // 12.25 the new one, which the change-price screen later shows.
            File.WriteAllText(csv, "100300102,Colgate Total Toothpaste 100ml,كولجيت,FMCG,8714789123456,14.75,12.25\n");
            var bad = Path.GetTempFileName();
            // The same row with the sixth field left empty, which the price reader must refuse
            // with the wrong rms or price alert.
            File.WriteAllText(bad, "100300102,Colgate Total Toothpaste 100ml,كولجيت,FMCG,8714789123456,,12.25\n");
            // The second argument signs in as the admin device; the first recall add has no reason
            // and must be refused, the second has one; the bad price file is read first and its
            // alert dismissed before the good file is read.
            var screen = server.Run(@"type txt_scode 1000
            type txt_phcode 1000
            tap btn_signIn
            show
            flyout Stores statics
            show
            flyout New recall item
            type txt_itembarcodeEntry 100300104
            tap btn_itemscan
            tap btnAdd
            show
            type txt_reason Cracked screen batch 77
            tap btnAdd
            show
            tap btn_save
            show
            flyout New Price change
            file " + bad + @"
            tap btn_readpricefile
            answer Ok
            file " + csv + @"
            tap btn_readpricefile
            show
            tap btn_changeprice", "admin-tablet-01");
            // On the admin device the flyout carries exactly these four entries; the refusal check
            // at the end shows a different device gets no flyout.
            Assert.Contains("flyout: Stores update follow up | Stores statics | New recall item | New Price change", screen);
            var updates = screen.Substring(screen.IndexOf("== stores_updates"));
            Assert.Contains("Olaya Pharmacy", updates);
            Assert.Contains("Updated : 66.67 %", updates);
            var statics = screen.Substring(screen.IndexOf("== globalDashboard"));
            Assert.Contains("Top Shared items by store", statics);
            Assert.Contains("Pharmacist", statics);
            Assert.Contains("please, complete all fields", screen);
            // After saving, the latest rendering of the recall form no longer holds the typed
            // reason, so the form is cleared once the recall is saved.
            Assert.DoesNotContain("Cracked screen batch 77", Last(screen, "== New recalled Item"));
            Assert.Contains("New Price : 12.25", Last(screen, "== Change price update"));
            Assert.Contains("This price file has a wrong rms or price", screen);
            var api = new HttpClient();
            // The recall is checked on the server itself through the API, not only on the screen.
            Assert.Contains("Cracked screen batch 77", api.GetStringAsync(server.Url + "priceRecall/recallList/all").Result);
            Assert.Contains("\"pricecode\":2", api.GetStringAsync(server.Url + "priceRecall/priceHistoryList0").Result);

            // Same store and user codes on another device id: sign-in is refused and no flyout is
            // printed, so admin access depends on the device id and not on the user codes.
            var other = server.Run("type txt_scode 1000\ntype txt_phcode 1000\ntap btn_signIn\nshow", "phone-7");
            Assert.Contains("Sorry , User not available", other);
            Assert.DoesNotContain("flyout:", other);
        }

        [Fact]
        public void RecallHistory_NewestFirst_ByBarcodeOrName()
        {
            using var server = new Backend();
            // Adds a recall by scanning a GS1 code, then opens recall history four times:
            // unfiltered, by barcode, by name and by text that matches nothing.
            var screen = server.Run(Backend.SignIn + @"answer Ok
            open neoRecallItem
            tap btn_itemscan
            scan 0104015672123456
            type txt_reason Cracked screen batch 77
            tap btnAdd
            tap btn_save
            back
            tap btn_recal
            show
            type txt_itembarcodeEntry 6281100034567
            tap btn_itemscan
            show
            type txt_itembarcodeEntry Omron
            tap btn_itemscan
            show
            type txt_itembarcodeEntry zzz
            tap btn_itemscan
            show");
            var all = screen.Substring(screen.IndexOf("== Recall History"));
            Assert.Contains("Omron", all);
            // Omron coming before Crestor in the unfiltered list is how this test checks the
            // newest-first order.
            Assert.True(all.IndexOf("Omron") < all.IndexOf("Crestor"));
            // Split on the header gives parts[1] the unfiltered list, parts[2] the barcode search,
            // parts[3] the name search and parts[4] the search with no match.
            var parts = screen.Split("== Recall History");
            Assert.DoesNotContain("Omron", parts[2]);
            Assert.Contains("Crestor", parts[2]);
            Assert.DoesNotContain("Crestor", parts[3]);
            Assert.Contains("Sorry , no search result", parts[4]);
        }

        [Fact]
        public void PriceHistory_CountsNeverBelowZero_PrintsAndSearches()
        {
            using var server = new Backend();
            // Row 0 is raised twice and row 1 is lowered once from its starting count, so the
            // second step checks that a count never goes below zero.
            var screen = server.Run(Backend.SignIn + @"answer Ok
            tap btn_price
            answer Price Update History
            show
            tapin historyList 0 btn_listopen
            tapin PriceList 0 btn_qty_increase
            tapin PriceList 0 btn_qty_increase
            tapin PriceList 1 btn_qty_decrease
            show
            tap btn_prnt
            tap btn_itemscan
            scan 0008714789123456
            show");
            Assert.Contains("New", screen.Substring(screen.IndexOf("== Price Change history")));
            var counts = screen.Substring(screen.IndexOf("<btn_qty_increase"));
            Assert.Contains("Colgate Total Toothpaste 100ml", counts);
            // No "-1" after the first quantity button means the decrease on row 1 was stopped at
            // zero.
            Assert.DoesNotContain("-1", counts);
            // The print link repeats the rms once per count: the two increases on row 0 give
            // ",100300102" twice, and row 1 at zero adds nothing.
            Assert.Contains("browser: https://pricetags.example/print/pricetag?priceItems=,100300102,100300102\n", screen);
            // The last history rendering is the search for the scanned barcode, which shows that
            // item's old and new price.
            var search = Last(screen, "== Price Change history");
            Assert.Contains("Old price 14.75", search);
            Assert.Contains("New price 13.5", search);
        }

        [Fact]
        public void PriceTags_VatShopPriceAutoAddAndPrint()
        {
            using var server = new Backend();
            // The first item is added by a GS1 scan after btn_increase; the unknown rms 100300106
            // raises the not-available alert; check_price is set before the last item is typed in.
            var screen = server.Run(Backend.SignIn + @"answer Ok
            tap btn_price
            answer Print PriceTag
            tap btn_increase
            tap btn_itemscan
            scan 0106281100012345
            show
            type txt_itembarcodeEntry 100200305
            tap btn_itemscan
            show
            type txt_itembarcodeEntry 100300106
            tap btn_itemscan
            answer Ok
            check check_price
            type txt_itembarcodeEntry 100300102
            tap btn_itemscan
            show
            tap btn_print");
            var first = screen.Substring(screen.IndexOf("== Print Price Tag"));
            // Counting only up to the print button keeps the print step's output out of the count.
            Assert.Equal(2, Regex.Matches(first.Substring(0, first.IndexOf("<btn_print")), "price : 109.83").Count);
            Assert.Contains("0.11", first);
            Assert.Contains("item not available", screen);
            // Index 2 of the split is the second rendering, after the typed rms 100200305, which
            // carries the offer warning.
            var offer = screen.Split("== Print Price Tag")[2];
            Assert.Contains("This price may be inculde item offer", offer);
            Assert.Contains("price : 24.5", offer);
            var check = Last(screen, "== Print Price Tag");
            Assert.Contains("16.96", check);
            Assert.DoesNotContain("  #0", check);
            // The print link lists each added code twice, in the order shown.
            Assert.Contains("browser: https://labels.example/print/pricetag?priceItems=,0106281100023456,0106281100023456,0106281100012345,0106281100012345\n", screen);
        }

        [Fact]
        public void FridgeSheet_RefusesAssistants_AddsOnce_Prints()
        {
            using var server = new Backend();
            // Signs in with a different user, who must be stopped at the fridge button.
            var refused = server.Run("type txt_scode 4033\ntype txt_phcode 30001\ntap btn_signIn\nanswer Ok\ntap btn_fridge");
            Assert.Contains("You are not allowed to enter this page", refused);
            // The same item, month and year are picked and added twice, so the sheet must end up
            // with a single row.
            var screen = server.Run(Backend.SignIn + @"answer Ok
            tap btn_fridge
            pick pickerItem 1
            pick pickerMM 3
            pick pickerYY 4
            tap btnAdd
            pick pickerItem 1
            pick pickerMM 3
            pick pickerYY 4
            tap btnAdd
            show
            tap btn_print");
            var sheet = Last(screen, "== Print Fridge Sheet");
            Assert.Single(Regex.Matches(sheet, "Lantus Solostar"));
            // The print code is the store code 4033 followed by four more digits.
            Assert.Matches(@"browser: https://fridge-print.example/fridge/fridgeSheet\?printListcode=4033\d{4}\n", screen);
        }

        [Fact]
        public void Knowledge_InsuranceDose_AndMainScreenLinks()
        {
            using var server = new Backend();
            // Opens knowledge, the two contact choices, the manual and the top-trend print, then
            // calculates doses for a tablet and an eye drop; the last calculate runs with the
            // frequency cleared and must not throw.
            var screen = server.Run(Backend.SignIn + @"answer Ok
            tap btn_knowledge
            show
            tapin knowledge_listview 0 btn_listopen
            back
            tap btn_contact
            answer WhatsApp
            tap btn_contact
            answer Workplace
            tap btn_manual
            tap img_printTopTrend
            open MedPage
            check btn_Tablets
            select med_listview 0
            type txt_freq 1
            type txt_days 30
            check radio_Bupa
            tap btn_calculate
            show
            type txt_itembarcodeEntry Systane
            tap btn_itemscan
            select med_listview 0
            type txt_freq 4
            type txt_days 60
            check both_eyes_ears
            tap btn_calculate
            show
            type txt_freq
            tap btn_calculate");
            Assert.Contains("Insulin pens", screen);
            Assert.Contains("browser: https://knowledge-portal.example/print/expireKnowledge?imageID=1", screen);
            Assert.Contains("browser: https://wa.me/10000000000", screen);
            Assert.Contains("browser: https://team.workplace.example/profile.php?id=100000000000000", screen);
            Assert.Contains("browser: https://youtu.be/XMy6do2g-1M", screen);
            Assert.Contains("browser: https://print-portal.example/print/expirearchive?srchDate=888,0,0,1", screen);
            var tablets = screen.Substring(screen.IndexOf("== MedPage"));
            Assert.Contains("Crestor 10 mg 28 tablets\n( )", tablets);
            // Crestor is 28 tablets taken once a day for 30 days, which is one pack: the same case
            // as _TabletCalculate(28, 1, 30) in InsuranceTests.
            Assert.Contains("<btn_calculate: Calculate>\n1\n", tablets);
            Assert.Contains("<btn_calculate: Calculate>\n3\n", Last(screen, "== MedPage"));
            // The final calculate with an empty frequency, like every earlier step, must leave no
            // exception line in the output.
            Assert.DoesNotContain("exception:", screen);
        }
    }
}
