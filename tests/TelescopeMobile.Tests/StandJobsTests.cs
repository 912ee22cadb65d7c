/*
 * Tests the stand flows, QR printing and the dashboard by running the phone head against a fresh
 * Backend server and slicing the printed output at screen headers. Some scripts give bad input on
 * purpose, so the assertions check both the refusal messages and the effects of the good steps. A
 * stand created or changed in one run of a test is then reopened in the same or a second run on
 * the same server.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace TelescopeMobile.Tests
{
    /// <summary>Stands, QR codes and the dashboard, through the head against the server.</summary>
    public class StandJobsTests
    {
        /// <summary>
        /// Returns the text from the last occurrence of mark, so each check reads the final
        /// rendering of that screen.
        /// </summary>
        static string After(string screen, string mark) => screen.Substring(screen.LastIndexOf(mark, StringComparison.Ordinal));

        [Fact]
        public void PrintQr_CreatesTheStands_RefusesBadInput()
        {
            using var server = new Backend();
            // The first print has no category and the second a count that is not a number, so both
            // are refused; then 3 stands of category 2 and 100 of category 3 are printed, and the
            // new stand 403323 is opened.
            var screen = server.Run(Backend.SignIn + @"answer Ok
            tap btn_prntqr
            answer Generate new Qrcode
            type txt_no_qrcode 3
            tap btn_print
            type txt_no_qrcode many
            pick pickerCat 2
            tap btn_print
            type txt_no_qrcode 3
            pick pickerCat 2
            tap btn_print
            type txt_no_qrcode 100
            pick pickerCat 3
            tap btn_print
            wait 3000
            back
            tap btn_qrstand
            type txt_shelfbarcode 403323
            enter txt_shelfbarcode
            show");
            // Only the two valid requests open the browser.
            Assert.Equal(2, Regex.Matches(screen, "browser: ").Count);
            // The key starts with the category and then the count, followed by the store and two
            // digits: category 2 with 3 stands gives "234033", and category 3 with 100 stands
            // gives "31004033".
            Assert.Matches(@"browser: https://print-portal.example/printCategoryBarcode/qrCategory2\?printListcode=234033\d\d\n", screen);
            Assert.Matches(@"printListcode=31004033\d\d\n", screen);
            Assert.DoesNotContain("exception:", screen);
            var stand = After(screen, "== Stand save items");
            // The created stand shows FMCG, the name catName gives for category 2.
            Assert.Contains("FMCG", stand);
            Assert.DoesNotContain("re-use", screen);
        }

        [Fact]
        public void ReprintQr_ListsOwnStandsOnly_AndPrints()
        {
            using var server = new Backend();
            // Adds the store's own stand 403311 and another store's stand 403411 to the reprint
            // list, then prints.
            var screen = server.Run(Backend.SignIn + @"answer Ok
            tap btn_prntqr
            answer Re-print Old Qrcode
            type txt_standcode 403311
            tap btn_addtoList
            type txt_standcode 403411
            tap btn_addtoList
            show
            tap btn_print_barcodes");
            var list = After(screen, "== reprintQrcode");
            Assert.Contains("403311", list);
            Assert.Contains("Beauty", list);
            // The four leading spaces match a list row, so only a listed 403411 fails the check.
            Assert.DoesNotContain("    403411", list);
            Assert.Matches(@"browser: https://shelf-portal.example/printCategoryBarcode/qrCategory2\?printListcode=4033\d+", screen);
        }

        [Fact]
        public void StandScan_ShowsRemovesReusesAndStartsUpdate()
        {
            using var server = new Backend();
            // Scans another store's stand, accepts re-use of 403357, opens 403311 and removes all
            // its items, brings the old items back, opens 403331, starts an update, and then
            // starts one on 403351 from the scan screen.
            var screen = server.Run(Backend.SignIn + @"answer Ok
            tap btn_qrstand
            type txt_shelfbarcode 403411
            enter txt_shelfbarcode
            answer ok
            type txt_shelfbarcode 403357
            enter txt_shelfbarcode
            answer Yes
            show
            type txt_shelfbarcode 403311
            enter txt_shelfbarcode
            show
            tap btn_remove
            answer Yes
            answer Ok
            tap btn_oldItems
            show
            type txt_shelfbarcode 403331
            enter txt_shelfbarcode
            show
            tap btn_strtupdate
            answer Yes
            back
            type txt_shelfbarcode 403351
            tap btn_strtupdate
            show");
            Assert.Contains("This stand barcode not belong to this store", screen);
            Assert.Contains("are you sure you want to re-use it ?", screen);
            // Index 1 is the screen of the re-used stand 403357, which shows Wellness before the
            // remove button.
            var reused = screen.Split("== Stand save items")[1];
            Assert.Contains("Wellness", reused.Substring(0, reused.IndexOf("<btn_remove")));
            Assert.Contains("All item are removed successfully", screen);
            // After the removal, the next stand screen comes from btn_oldItems and lists the
            // stand's earlier items again.
            var old = screen.Split("All item are removed successfully")[1].Split("== Stand save items")[1];
            Assert.Contains("Garnier Micellar", old);
            // Index 4 is the fourth stand screen, for 403331, which carries the recall note.
            var medicine = screen.Split("== Stand save items")[4];
            Assert.Contains("Medicine", medicine);
            Assert.Contains("Batch 2291 recalled by the maker", medicine);
            Assert.Contains("Update stand will clear the current recorded items", screen);
            Assert.Contains("Omron Digital Thermometer", After(screen, "== Update stand items"));
        }

        [Fact]
        public void AddItemsToStand_AddsOncePerExpiry()
        {
            using var server = new Backend();
            // Starts an update on 403351, looks up Lantus by typing, taps Add before picking a
            // date, then adds it with a date, scans the same item with the same date, adds it
            // again and reopens the stand.
            var screen = server.Run(Backend.SignIn + @"answer Ok
            tap btn_qrstand
            type txt_shelfbarcode 403351
            enter txt_shelfbarcode
            tap btn_strtupdate
            type txt_itembarcodeEntry 6281100012345
            enter txt_itembarcodeEntry
            show
            tap btnAdd
            pick pickerMM 5
            pick pickerYY 4
            tap btnAdd
            tap btn_itemscan
            scan 0106281100012345
            pick pickerMM 5
            pick pickerYY 4
            tap btnAdd
            show
            back
            enter txt_shelfbarcode
            show");
            var lookup = screen.Substring(screen.IndexOf("== Update stand items"));
            Assert.Contains("Lantus Solostar", lookup);
            Assert.Contains("6281100012345", lookup);
            Assert.Contains("95.5", lookup);
            var added = After(screen, "== Update stand items");
            added = added.Substring(0, added.IndexOf("page: Stand save items"));
            Assert.Contains("Added items : 2", added);
            // The typed and scanned Lantus share one expiry, so the update list shows a single
            // Lantus row.
            Assert.Single(Regex.Matches(added, "Lantus Solostar"));
            Assert.DoesNotContain("item not available", screen);
            // Picker index 5 gives month 05 and index 4 gives next year, so the stand shows
            // "Expire date " plus next year plus "05".
            Assert.Contains("Expire date " + (DateTime.Now.Year + 1) + "05", After(screen, "== Stand save items"));
        }

        [Fact]
        public void NewStand_NeedsACategory()
        {
            using var server = new Backend();
            // The first try has no category and is refused; the second, with Wellness, creates the
            // stand.
            var screen = server.Run(Backend.SignIn + @"answer Ok
            open neoShelf
            tap btn_strtscan
            answer OK
            check btn_Wellness
            show
            tap btn_strtscan");
            Assert.Contains("Please , choose category", screen);
            Assert.Contains("New shelf barcode created", screen);
            // The new stand code is the first line under the neoShelf header.
            var code = Regex.Match(screen, @"== neoShelf\n(\d+)").Groups[1].Value;
            // A second run on the same server scans the new code and must find the stand under
            // Wellness.
            var stand = server.Run(Backend.SignIn + "answer Ok\ntap btn_qrstand\ntype txt_shelfbarcode " + code + "\nenter txt_shelfbarcode\nshow");
            Assert.Contains("Wellness\n" + code, After(stand, "== Stand save items"));
        }

        [Fact]
        public void Dashboard_ShowsProgress_OpensStands_AndListsExpiredAndRecalled()
        {
            using var server = new Backend();
            // Opens the dashboard and a division's stand, then the recalled list, then the expired
            // list, where it confirms removal of the first row, and ends on vendorActivites.
            var screen = server.Run(Backend.SignIn + @"answer Ok
            tap btn_dashboard
            show
            tap btn_med
            show
            select List_stands 0
            back
            back
            tap btn_recallview
            show
            back
            tap btn_viewexpirs
            show
            select List_recall 0
            answer Yes
            show
            back
            back
            open vendorActivites");
            var board = screen.Substring(screen.IndexOf("== 4033 Olaya Pharmacy"));
            Assert.Contains("chart: 2, 1", board);
            Assert.Contains("Completed : 100 %", board);
            Assert.Contains("Store items: 4", board);
            Assert.Contains("Accuracy:57.14 %", board);
            var division = screen.Substring(screen.IndexOf("== Medicine Division"));
            Assert.Contains("Stand code : 403331", division);
            // Picking the first stand in the division list opens that stand's screen.
            Assert.Contains("page: Stand save items", division);
            var recalled = screen.Substring(screen.IndexOf("Recalled items at your store"));
            Assert.Contains("Crestor 10 mg 28 tablets", recalled.Substring(0, recalled.IndexOf("page:")));
            var expired = screen.Substring(screen.IndexOf("== recall_exp_report\nExpired items"));
            Assert.Contains("Omron Digital Thermometer", expired);
            Assert.Contains("Please , Confirm this item removed from the shelf ?", expired);
            var after = After(screen, "== recall_exp_report");
            // After the removal is confirmed, the last recall or expiry report no longer lists
            // Crestor.
            Assert.DoesNotContain("Crestor", after.Substring(0, after.IndexOf("page:")));
            Assert.EndsWith("page: vendorActivites\n", screen);
        }
    }
}
