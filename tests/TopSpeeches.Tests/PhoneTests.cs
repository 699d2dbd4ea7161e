using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Shell;
using Phone.Controls;
using WindowsPhone;
using Xunit;

namespace TopSpeeches.Tests
{
    /// <summary>
    /// Drives the app through the stand-in phone, as a user would. The app and the phone keep
    /// static state, so the tests run in one collection, in sequence.
    /// </summary>
    [Collection("Phone")]
    public class PhoneTests
    {
        /// <summary>Starts as a new process would: session reset, the licence unpaid unless bought.</summary>
        private static void Launch(bool bought = false)
        {
            // App.sessionData is reached through the type, so it is static and outlives every App
            // instance; without this reset a test would start with the previous test's lists and
            // flags.
            App.sessionData.resetValues();
            // Set before Device.Launch, so whatever the app reads from LicenseInformation.IsTrial
            // during launch already sees this value.
            LicenseInformation.Bought = bought;
            // Tests check Device.Log.Last and Contains, so only this test's entries may be in the
            // log.
            Device.Log.Clear();
            // The Application base constructor makes the new App the current application, and
            // Launch then raises Launching and navigates to the manifest's default page.
            Device.Launch(new App());
        }

        private static T Find<T>(string name)
        {
            // A name that is not in the page's XAML gives null, so for a reference type the cast
            // passes and the later assertion fails on null.
            return (T)Device.Page.FindName(name);
        }

        private static string[] Column(string list, Func<TopSpeech, string> value)
        {
            // Reads the bound TopSpeech objects rather than the lines shown on screen; a null
            // ItemsSource makes Cast throw.
            return Find<ListBox>(list).ItemsSource.Cast<TopSpeech>().Select(value).ToArray();
        }

        private static void AssertSpeech(string title, string speaker, string text)
        {
            // Checked first so the FindName calls below run against the speech page and not the
            // main page.
            Assert.IsType<Speech>(Device.Page);
            Assert.Equal(title, Find<TextBlock>("PageTitle").Text);
            Assert.Equal("- " + speaker, Find<HyperlinkButton>("HypAboutAuthor").Content);
            Assert.Equal("Shop books on " + speaker, Find<HyperlinkButton>("HypShopBooksByAuthor").Content);
            // Only a phrase is checked, because the full speech text is long.
            Assert.Contains(text, Find<ScrollableTextBlock>("txtSpeech").Text);
        }

        [Fact]
        public void Launch_InTrial_ListsFirstThreeOfEachOrderingAndShowsBuy()
        {
            Launch();

            Assert.IsType<MainPage>(Device.Page);
            // In trial each list holds the first three of its own ordering, so a row index does
            // not pick the same speech in the three lists; for example, TitleList index 2 is a
            // different speech from RankList index 2.
            Assert.Equal(new[] { "2", "3", "5" }, Column("RankList", s => s.Rank));
            Assert.Equal(new[] { "Dwight D. Eisenhower", "Franklin D. Roosevelt", "Franklin D. Roosevelt" }, Column("SpeakerList", s => s.Speaker));
            Assert.Equal(new[] { "Farewell Address", "First Inaugural Address", "Inaugural Address" }, Column("TitleList", s => s.Title));
            // The buy panel is expected to be visible only while the licence is trial.
            Assert.Equal(Visibility.Visible, Find<StackPanel>("stackBuy").Visibility);
        }

        [Fact]
        public void Launch_Bought_ListsEverySpeechInOrderWithTitlesDecodedAndHidesBuy()
        {
            Launch(bought: true);

            Assert.Equal(new[] { "2", "3", "5", "9", "10", "12" }, Column("RankList", s => s.Rank));
            Assert.Equal(new[] { "Dwight D. Eisenhower", "Franklin D. Roosevelt", "Franklin D. Roosevelt", "John F. Kennedy", "Lyndon B. Johnson", "Ronald Reagan" }, Column("SpeakerList", s => s.Speaker));
            // The expected titles hold literal quote characters, and the last one sorts after the
            // letters here.
            Assert.Equal(new[] { "Farewell Address", "First Inaugural Address", "Inaugural Address", "Pearl Harbor Address to the Nation", "Space Shuttle \"Challenger\" Address", "\"We Shall Overcome\"" }, Column("TitleList", s => s.Title));
            Assert.Equal(Visibility.Collapsed, Find<StackPanel>("stackBuy").Visibility);

            // The same list, from a file with no whitespace between its elements.
            string data = File.ReadAllText("Xml/TopSpeeches.xml");
            try
            {
                // Rewrites the data file with no formatting, so the app's reader must cope with
                // elements that have no whitespace text between them.
                XDocument.Parse(data).Save("Xml/TopSpeeches.xml", SaveOptions.DisableFormatting);
                Launch(bought: true);
                Assert.Equal(new[] { "2", "3", "5", "9", "10", "12" }, Column("RankList", s => s.Rank));
            }
            finally
            {
                // Restores the original text even when an assertion fails, because every later
                // test reads the same file.
                File.WriteAllText("Xml/TopSpeeches.xml", data);
            }
        }

        [Fact]
        public void TapInEachList_OpensThatSpeech()
        {
            Launch();

            // Selecting index 1 raises SelectionChanged, which the app is expected to answer by
            // opening the speech page; index 1 in rank order is rank 3.
            Device.Command("tap RankList 1");
            AssertSpeech("First Inaugural Address", "Franklin D. Roosevelt", "the only thing we have to fear is fear itself");
            // Back raises BackKeyPress; if it is not cancelled, the frame pops the earlier
            // MainPage instance and shows it again, raising Loaded.
            Device.Command("back");
            Device.Command("tap SpeakerList 0");
            AssertSpeech("Farewell Address", "Dwight D. Eisenhower", "military-industrial complex");
            Device.Command("back");
            Device.Command("tap TitleList 2");
            AssertSpeech("Inaugural Address", "John F. Kennedy", "ask not what your country can do for you");
        }

        [Fact]
        public void Back_ReloadsListsWithoutOpeningAnything_AndBackOnMainPageCloses()
        {
            Launch();
            Device.Command("tap RankList 0");
            // Kept so the test can show that going back builds a new list and does not reuse this
            // one.
            List<TopSpeech> opened = App.sessionData.currentTopSpeechesbyRank;

            Device.Command("back");

            // The reload clears the selection (index -1): it navigates nowhere and marks no list.
            Assert.IsType<MainPage>(Device.Page);
            // GoBack re-raises Loaded on the same MainPage, and the app is expected to rebuild its
            // lists there.
            Assert.NotSame(opened, App.sessionData.currentTopSpeechesbyRank);
            Assert.False(App.sessionData.isRankLoaded || App.sessionData.isSpeakerLoaded || App.sessionData.isTitleLoaded);
            Device.Command("tap TitleList 1");
            AssertSpeech("First Inaugural Address", "Franklin D. Roosevelt", "fear itself");
            Device.Command("back");
            // The second back finds the back stack empty: GoBack returns false, so Device raises
            // Closing and sets Running to false.
            Device.Command("back");
            Assert.False(Device.Running);
        }

        [Fact]
        public void SpeechWithoutFile_ShowsTheErrorAndNoText()
        {
            Launch();
            // Changes the rank so the app looks for a speech file that does not exist.
            App.sessionData.currentTopSpeechesbyRank[0].Rank = "99";

            Device.Command("tap RankList 0");

            Assert.Contains(Device.Log, line => line.StartsWith("message: ") && line.Contains("99.xml"));
            // The stub's Text starts as null, so null means the app never set it after the failed
            // read.
            Assert.Null(Find<ScrollableTextBlock>("txtSpeech").Text);
        }

        [Fact]
        public void AboutAuthor_OpensTheSpeakersArticle()
        {
            Launch();
            Device.Command("tap RankList 1");

            Device.Command("tap HypAboutAuthor");

            Assert.IsType<AuthorDetails>(Device.Page);
            // The stub browser only records the address it was sent to, so the test can read it
            // back.
            Assert.Equal("http://en.m.wikipedia.org/wiki/Franklin_D._Roosevelt", Find<WebBrowser>("authorwebBrowser").Address.ToString());
        }

        [Fact]
        public void ShopBooks_OpensTheBookSearchInTheBrowser()
        {
            Launch();
            Device.Command("tap RankList 1");

            Device.Command("tap HypShopBooksByAuthor");

            // The browser task only adds this line to the log, so it must be the last entry after
            // the tap.
            Assert.Equal("browser: http://www.amazon.com/gp/aw/s/ref=is_box_?k=Franklin+D.+Roosevelt%26tag%3DYOUR_ASSOCIATE_TAG", Device.Log.Last());
        }

        [Fact]
        public void Buy_OpensTheMarketplaceAndStaysTrial()
        {
            Launch();

            Device.Command("tap btnBuy");

            Assert.StartsWith("marketplace: ", Device.Log.Last());
            // The marketplace task only logs, so Bought stays false and the licence still answers
            // trial.
            Assert.True(new LicenseInformation().IsTrial());
            Assert.True(App.sessionData.isTrialMode);
        }

        [Fact]
        public void NotificationOK_HidesThePanelAndReloadsTheLists()
        {
            Launch();
            Find<StackPanel>("stackNotification").Visibility = Visibility.Visible;
            Find<TextBlock>("txtNotification").Text = "Notice";
            // Cleared so that a count of 3 afterwards can only come from the OK handler reloading
            // the list in trial.
            App.sessionData.currentTopSpeechesbyRank = null;

            Device.Command("tap btnNotification");

            Assert.Equal("", Find<TextBlock>("txtNotification").Text);
            Assert.Equal(Visibility.Collapsed, Find<StackPanel>("stackNotification").Visibility);
            Assert.Equal(3, App.sessionData.currentTopSpeechesbyRank.Count);
        }

        [Fact]
        public void DeactivateAndActivate_KeepTheSessionInPhoneState()
        {
            Launch();
            Device.Command("tap SpeakerList 1");
            List<TopSpeech> bySpeaker = App.sessionData.currentTopSpeechesbySpeaker;
            IDictionary<string, object> state = PhoneApplicationService.Current.State;

            // Two rounds show that the state still works after it has been restored once and
            // emptied.
            for (int round = 0; round < 2; round++)
            {
                Device.Command("deactivate");
                // The app is expected to write eight session entries into the phone's State on
                // Deactivated.
                Assert.Equal(8, state.Count);
                Assert.Same(bySpeaker, state["currentTopSpeechesbySpeaker"]);
                Assert.Equal(true, state["isSpeakerLoaded"]);
                Assert.Equal(1, state["currentTopSpeechIndex"]);
                Assert.Equal("Franklin D. Roosevelt", state["speaker"]);

                // Drops the in-memory session, so only what went into State can bring it back.
                App.sessionData.resetValues();
                // Activate raises Activated and then shows the current speech page again, raising
                // Loaded on it.
                Device.Command("activate");

                // The app is expected to empty State once it has restored the session from it.
                Assert.Empty(state);
                Assert.Same(bySpeaker, App.sessionData.currentTopSpeechesbySpeaker);
                Assert.NotNull(App.sessionData.currentTopSpeechesbyRank);
                Assert.NotNull(App.sessionData.currentTopSpeechesbyTitle);
                Assert.True(App.sessionData.isSpeakerLoaded);
                Assert.False(App.sessionData.isRankLoaded || App.sessionData.isTitleLoaded);
                Assert.Equal(1, App.sessionData.currentTopSpeechIndex);
                Assert.True(App.sessionData.isTrialMode);
                AssertSpeech("First Inaugural Address", "Franklin D. Roosevelt", "fear itself");
            }
            // Device.Command logs an exception from the app's handlers only when the app's
            // UnhandledException handler does not mark it Handled.
            Assert.DoesNotContain(Device.Log, line => line.StartsWith("unhandled"));
        }

        [Fact]
        public void AppSettings_AddsUpdatesReadsAndKeepsValuesInIsolatedStorage()
        {
            var settings = new AppSettings();
            // A new random key each run, so values that earlier runs left in isolated storage
            // cannot match.
            string key = "Test" + Guid.NewGuid().ToString("N");

            Assert.Equal("100 Top Speeches", settings.AppName);
            // A key that is not present gives back the default passed in, here 7.
            Assert.Equal(7, settings.GetValueOrDefault(key, 7));
            Assert.True(settings.AddOrUpdateValue(key, "first"));
            Assert.Equal("first", settings.GetValueOrDefault(key, ""));
            // AddOrUpdateValue is expected to return true both when it adds a key and when it
            // changes a value.
            Assert.True(settings.AddOrUpdateValue(key, "second"));
            Assert.Equal("second", settings.GetValueOrDefault(key, ""));
            settings.Save();

            // Drops the cached settings, so the next read of
            // IsolatedStorageSettings.ApplicationSettings loads the file that Save wrote.
            IsolatedStorageSettings.Unload();

            Assert.Equal("second", new AppSettings().GetValueOrDefault(key, ""));
        }
    }
}
