/*
 * Tests sign-in, registration, the main screen and the expire archive by running the phone head
 * against a fresh Backend server and reading what it printed. Each script signs in (or opens a
 * page directly), performs taps, picks and scans, and prints screens with show. The assertions
 * then slice the output at screen headers. A few checks go past the screen: one reads a private
 * label field by reflection, and others read the saved archive back through a second run or
 * through the server API.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using TelescopeMobile.Models.service;
using Xamarin.Forms;
using Xunit;

namespace TelescopeMobile.Tests
{
    /// <summary>Sign in, register, the main screen and the expire archive, through the head against the server.</summary>
    public class ArchiveJobsTests
    {
        /// <summary>
        /// Counts literal occurrences of part, escaped so that characters such as "." in the news
        /// text match only themselves.
        /// </summary>
        static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

        [Fact]
        public void SignIn_OpensMainScreen_RefusesUnknownAndBarredUsers()
        {
            using var server = new Backend();
            // Tries a barred user, then an unknown user, and last the standard sign-in, so one
            // output holds both refusals and the main page.
            var screen = server.Run(@"type txt_scode 4034
            type txt_phcode 12001
            tap btn_signIn
            show
            type txt_scode 4034
            type txt_phcode 99999
            tap btn_signIn
            show
            " + Backend.SignIn);
            Assert.Contains("Sorry , this user not allowed", screen);
            Assert.Contains("Sorry , User not available", screen);
            Assert.DoesNotContain("Service not availabe", screen);
            Assert.Contains("page: mainFrm", screen);
        }

        [Fact]
        public void Register_AddsAUserWhoCanSignIn()
        {
            using var server = new Backend();
            // The first attempt has no name or employee type and is refused; the second succeeds;
            // the third repeats the same data and fails; the new user then signs in.
            var screen = server.Run(@"open register
            type txt_stcode 4034
            type txt_phId 12555
            tap btn_retrive_date
            show
            type txt_PhName Mona Fares
            pick picker_empType 2
            tap btn_retrive_date
            answer Ok
            tap btn_retrive_date
            answer Ok
            back
            type txt_scode 4034
            type txt_phcode 12555
            tap btn_signIn");
            Assert.Contains("please , complete all required data", screen);
            Assert.Contains("new user created Successfully, try sign in now", screen);
            Assert.Contains("Failed to create new user", screen);
            Assert.Contains("page: mainFrm", screen);
        }

        [Fact]
        public void MainScreen_ShowsStoreCardTrendMoodAndNews()
        {
            using var server = new Backend();
            // Shows the main screen, applies the beauty filter, leaves and signs in again twice,
            // and then picks the happy mood.
            var screen = server.Run(Backend.SignIn + @"answer Ok
            show
            check btn_beauty
            show
            back
            tap btn_signIn
            answer Ok
            back
            tap btn_signIn
            show
            check btn_happy
            show");
            var first = screen.Substring(screen.IndexOf("== mainFrm"));
            Assert.Contains("67 %", first);
            Assert.Contains("Your archive contain 3 items", first);
            Assert.Contains("This month 1 expire items", first);
            var trend = first.Substring(first.IndexOf("Top trend"));
            Assert.True(trend.IndexOf("Crestor") < trend.IndexOf("Garnier"));
            Assert.Matches(@"Garnier[^#]*Trend 0\.(5|67)\n", trend);
            var beauty = screen.Substring(screen.IndexOf("(*) btn_beauty"));
            // Up to the news byline, the beauty-filtered screen must not list the Crestor item.
            Assert.DoesNotContain("Crestor", beauty.Substring(0, beauty.IndexOf("By Sam Carter")));
            Assert.Equal(2, Count(screen, "Stock count for all stands starts next Sunday."));
            // The last main screen is shown after signing in again, and its filter is back on All.
            Assert.Contains("(*) btn_All", screen.Substring(screen.LastIndexOf("== mainFrm")));
            var mainFrm = ((NavigationPage)Application.Current.MainPage).CurrentPage;
            // The mood message is read by reflection from the page's private label field, so
            // renaming that field breaks this test.
            var mood = (Label)mainFrm.GetType().GetField("txt_moodMSg", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(mainFrm);
            Assert.Equal("Great to hear! Keep smiling.", mood.Text);
        }
    }
}

namespace TelescopeMobile.Tests
{
    public class ExpireArchiveTests
    {
        /// <summary>
        /// Gives the month the given number of months from now as yyyyMM; with 0, this is the
        /// current month used in the report's print key.
        /// </summary>
        static string Month(int months) => DateTime.Now.AddMonths(months).ToString("yyyyMM");

        [Fact]
        public void AddToArchive_LooksUpScansAndSavesWithStandAndOpexCopy()
        {
            using var server = new Backend();
            // Builds a GS1 string: AI 01 with the GTIN, AI 17 with next month's yyMM and day 28,
            // and AI 10 with a lot, so the scan fills next month's date.
            var gs1 = "]0106281100012345" + "17" + DateTime.Now.AddMonths(1).ToString("yyMM") + "28" + "10LOT7";
            // Looks up by scan and by an unknown code, tries another store's stand and then its
            // own, scans the GS1 string, ticks the opex copy, adds the item and reloads the stand.
            var screen = server.Run(Backend.SignIn + @"answer Ok
            tap btn_addtoarchive
            tap btn_itemscan
            scan 0106281100034567
            show
            type txt_itembarcodeEntry 424242
            tap btn_itemscan
            answer Ok
            type txt_standcode 403411
            tap btnStandData
            answer Ok
            type txt_standcode 403311
            tap btnStandData
            tap btn_itemscan
            scan " + gs1 + @"
            show
            check check_OpxAdd
            tap btnAdd
            tap btnStandData
            show");
            var typed = screen.Substring(screen.IndexOf("== Add Item to Archive"));
            // Up to the recall alarm, the scanned Crestor lookup must not say the item is missing;
            // that message belongs to the later unknown code.
            Assert.DoesNotContain("item not available", typed.Substring(0, typed.IndexOf("Recall Alarm")));
            Assert.Contains("Crestor 10 mg 28 tablets", typed);
            Assert.Contains("6281100034567", typed);
            Assert.Contains("{pickerCat: Medicine}", typed);
            Assert.Contains("Recall Alarm for : Batch 2291 recalled by the maker", typed);
            Assert.Contains("item not available", screen);
            Assert.Contains("sorry , this stand code not belong to this store", screen);
            var scanned = screen.Substring(screen.LastIndexOf("page: ZXingScannerPage"));
            Assert.Contains("Lantus Solostar", scanned);
            // The month and year pickers hold the values read from the AI 17 field of the GS1
            // scan.
            Assert.Contains("{pickerMM: " + DateTime.Now.AddMonths(1).ToString("MM") + "}", scanned);
            Assert.Contains("{pickerYY: " + DateTime.Now.AddMonths(1).ToString("yyyy") + "}", scanned);
            var stand = screen.Substring(screen.LastIndexOf("== Add Item to Archive"));
            Assert.Contains("100200301", stand);
            Assert.Contains("Garnier Micellar", stand);

            // A second run on the same server opens history search with no sign-in and finds the
            // item saved by the first run.
            var saved = server.Run("open historySrch\ntype txt_itembarcodeEntry 6281100012345\ntap btn_itemscan\nshow");
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(saved, "Lantus Solostar").Count);
            // Reads the server API directly at this fixed key and expects item 100200301, which
            // the stand screen above also lists.
            var opex = new System.Net.Http.HttpClient().GetStringAsync(server.Url + "archive/returnMonth/999,0,0,1").Result;
            Assert.Contains("100200301", opex);
        }

        [Fact]
        public void Report_FiltersByMonthAndCategory_AndPrintsTheSameKey()
        {
            using var server = new Backend();
            // Filters the own-store archive by a picked month, then by beauty, prints, and finally
            // filters the all-stores archive with another month.
            var screen = server.Run(Backend.SignIn + @"answer Ok
            tap btn_archive
            answer Your store expire archive
            pick pickerDate 9
            tap btn_filter
            show
            check btn_beauty
            tap btn_filter
            show
            tap btn_prnt
            back
            tap btn_archive
            answer Expire archive
            pick pickerDate 10
            tap btn_filter
            show");
            var own = screen.Substring(screen.IndexOf("== Olaya Pharmacy 4033"));
            Assert.Contains("Crestor 10 mg 28 tablets", own.Substring(0, own.IndexOf("(*) btn_beauty")));
            var beauty = own.Substring(own.IndexOf("(*) btn_beauty"));
            Assert.DoesNotContain("Crestor", beauty.Substring(0, beauty.IndexOf("browser:")));
            // The print link carries the store code and the current yyyyMM month, followed by two
            // more fields.
            Assert.Contains("browser: https://reports.example/print/expirearchive?srchDate=4033," + Month(0) + ",1,0", screen);
            var all = screen.Substring(screen.LastIndexOf("== "));
            Assert.Contains("Crestor 10 mg 28 tablets", all);
        }

        [Fact]
        public void HistorySearch_ListsTheItemAcrossStores()
        {
            using var server = new Backend();
            // Searches by rms and then by scanning a GS1 code; Crestor must appear twice in the
            // output of each part.
            var screen = server.Run("open historySrch\ntype txt_itembarcodeEntry 100200306\ntap btn_itemscan\nshow\ntap btn_itemscan\nscan 0106281100034567\nshow");
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(screen.Substring(0, screen.IndexOf("page: ZXing")), "Crestor 10 mg 28 tablets").Count);
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(screen.Substring(screen.IndexOf("page: ZXing")), "Crestor 10 mg 28 tablets").Count);
        }
    }
}
