/*
 * Builds the main page's three speech lists from the bundled TopSpeeches.xml, ordered by rank, by
 * speaker and by title, and sends the chosen entry to the Speech page. For each ordering it reads
 * the file again, maps every TopSpeeches element to a TopSpeech, stores the list in
 * App.sessionData and binds a copy to that ordering's list box. Trial mode keeps only the first
 * three of each ordering and shows the buy panel. A selection records which list it came from, the
 * speaker and the position. Speech.xaml uses those values to find the same entry in the stored
 * list, so the stored list and the bound copy must keep the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Xml;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Tasks;
using System.Windows.Resources;
using System.Windows.Browser;
using Microsoft.Phone.Shell;


namespace TopSpeeches
{
    public partial class MainPage : PhoneApplicationPage
    {
        // Constructor
        public MainPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both the list length and the buy panel follow the same isTrialMode flag, so the panel
        /// shows exactly when each list is cut to three entries.
        /// </summary>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            LoadTopSpeeches();

            if (App.sessionData.isTrialMode == true)
            {
                stackBuy.Visibility = Visibility.Visible;
            }
        }

       

        /// <summary>
        /// Runs on page load and again from the notification button, and rebuilds all three lists
        /// each time. Each ordering sits in its own try block, so a bad file or element stops only
        /// that ordering. A message box then shows the error, and that ordering's session list and
        /// list box keep whatever they held before, because both are assigned only after the loop
        /// ends.
        /// </summary>
        private void LoadTopSpeeches()
        {
            if (App.sessionData.isTrialMode == true)
            {
                #region Load Trial Xml
                // XmlReader is given the relative URI string, so it reads the file packaged with
                // the app. Each of the three blocks opens and streams the file anew.
                var SpeechUri = new Uri("Xml/TopSpeeches.xml", UriKind.Relative);
                List<TopSpeech> listTopSpeechRank = new List<TopSpeech>();
                try
                {
                    // Rank is converted to an int for sorting, so rank 10 follows 9 instead of
                    // sitting between 1 and 2 as it would in a text sort. Take(3) runs after the
                    // sort, so a trial user sees ranks 1, 2 and 3. The query is lazy: a Rank that
                    // is missing or not a number throws only once the foreach starts, and this
                    // block's catch handles it.
                    var SpeechList = (from rank in Utilities.SimpleStreamAxis(SpeechUri.ToString(), "TopSpeeches") orderby Convert.ToInt32(rank.Element("Rank").Value) select rank).Take(3);
                    foreach (var Speech in SpeechList)
                    {
                        TopSpeech r = new TopSpeech();
                        // If a child element is missing, Element returns null and the .Value
                        // access throws. The entry is then dropped together with the rest of this
                        // ordering.
                        r.Rank = Speech.Element("Rank").Value.ToString();
                        r.Speaker = Speech.Element("Speaker").Value.ToString();
                        // Turns entity text left in the element value into plain characters for
                        // display. "&nbsp;" is dropped rather than replaced with a space.
                        r.Title = Speech.Element("Title").Value.ToString().Replace("&amp;", "&").Replace("&quot;", "\"").Replace("&nbsp;", "");
                        r.AudioFile = Speech.Element("AudioFile").Value.ToString();
                        r.Hyperlink = Speech.Element("Hyperlink").Value.ToString();
                        listTopSpeechRank.Add(r);
                    }
                    // The session list and the list box's copy hold the same items in the same
                    // order. Because of that, RankList.SelectedIndex is also the index into
                    // currentTopSpeechesbyRank that the Speech page reads.
                    App.sessionData.currentTopSpeechesbyRank = listTopSpeechRank;
                    RankList.ItemsSource = listTopSpeechRank.ToList();
                }
                catch (Exception excp)
                {
                    MessageBox.Show(excp.Message.ToString());
                }


                var SpeechUrispeaker = new Uri("Xml/TopSpeeches.xml", UriKind.Relative);
                List<TopSpeech> listTopSpeechSpeaker = new List<TopSpeech>();
                try
                {
                    // The sort uses the Speaker text, so Take(3) gives the first three speakers in
                    // alphabetical order, not the three best ranks.
                    var SpeechList = (from speaker in Utilities.SimpleStreamAxis(SpeechUrispeaker.ToString(), "TopSpeeches") orderby speaker.Element("Speaker").Value select speaker).Take(3);
                    foreach (var Speech in SpeechList)
                    {
                        TopSpeech r = new TopSpeech();
                        r.Rank = Speech.Element("Rank").Value.ToString();
                        r.Speaker = Speech.Element("Speaker").Value.ToString();
                        r.Title = Speech.Element("Title").Value.ToString().Replace("&amp;", "&").Replace("&quot;", "\"").Replace("&nbsp;", "");
                        r.AudioFile = Speech.Element("AudioFile").Value.ToString();
                        r.Hyperlink = Speech.Element("Hyperlink").Value.ToString();
                        listTopSpeechSpeaker.Add(r);
                    }
                    App.sessionData.currentTopSpeechesbySpeaker = listTopSpeechSpeaker;
                    this.SpeakerList.ItemsSource = listTopSpeechSpeaker.ToList();
                }
                catch (Exception excp)
                {
                    MessageBox.Show(excp.Message.ToString());
                }

                var SpeechUriTitle = new Uri("Xml/TopSpeeches.xml", UriKind.Relative);
                List<TopSpeech> listTopSpeechTitle = new List<TopSpeech>();
                try
                {
                    // "&quot;" is stripped for ordering only, as in the full load, so a quoted
                    // title sorts by its first word.
                    var SpeechList = (from title in Utilities.SimpleStreamAxis(SpeechUriTitle.ToString(), "TopSpeeches") orderby title.Element("Title").Value.Replace("&quot;", "") select title).Take(3);
                    foreach (var Speech in SpeechList)
                    {
                        TopSpeech r = new TopSpeech();
                        r.Rank = Speech.Element("Rank").Value.ToString();
                        r.Speaker = Speech.Element("Speaker").Value.ToString();
                        r.Title = Speech.Element("Title").Value.ToString().Replace("&amp;", "&").Replace("&quot;", "\"").Replace("&nbsp;", "");
                        r.AudioFile = Speech.Element("AudioFile").Value.ToString();
                        r.Hyperlink = Speech.Element("Hyperlink").Value.ToString();
                        listTopSpeechTitle.Add(r);
                    }
                    App.sessionData.currentTopSpeechesbyTitle = listTopSpeechTitle;
                    this.TitleList.ItemsSource = listTopSpeechTitle.ToList();
                }
                catch (Exception excp)
                {
                    MessageBox.Show(excp.Message.ToString());
                }
                #endregion
            }
            else
            {
                #region Load Full Xml

                // Full mode runs the same three blocks without Take, so every TopSpeeches element
                // in the file appears in each list.
                var SpeechUri = new Uri("Xml/TopSpeeches.xml", UriKind.Relative);
                List<TopSpeech> listTopSpeechRank = new List<TopSpeech>();
                try
                {
                    var SpeechList = from rank in Utilities.SimpleStreamAxis(SpeechUri.ToString(), "TopSpeeches") orderby Convert.ToInt32(rank.Element("Rank").Value) select rank;
                    foreach (var Speech in SpeechList)
                    {
                        TopSpeech r = new TopSpeech();
                        r.Rank = Speech.Element("Rank").Value.ToString();
                        r.Speaker = Speech.Element("Speaker").Value.ToString();
                        r.Title = Speech.Element("Title").Value.ToString().Replace("&amp;", "&").Replace("&quot;", "\"").Replace("&nbsp;", "");
                        r.AudioFile = Speech.Element("AudioFile").Value.ToString();
                        r.Hyperlink = Speech.Element("Hyperlink").Value.ToString();
                        listTopSpeechRank.Add(r);
                    }
                    App.sessionData.currentTopSpeechesbyRank = listTopSpeechRank;
                    RankList.ItemsSource = listTopSpeechRank.ToList();
                }
                catch (Exception excp)
                {
                    MessageBox.Show(excp.Message.ToString());
                }


                var SpeechUrispeaker = new Uri("Xml/TopSpeeches.xml", UriKind.Relative);
                List<TopSpeech> listTopSpeechSpeaker = new List<TopSpeech>();
                try
                {
                    // Enumerable.OrderBy is stable, so several speeches by one speaker keep the
                    // order they have in the file.
                    var SpeechList = from speaker in Utilities.SimpleStreamAxis(SpeechUrispeaker.ToString(), "TopSpeeches") orderby speaker.Element("Speaker").Value select speaker;
                    foreach (var Speech in SpeechList)
                    {
                        TopSpeech r = new TopSpeech();
                        r.Rank = Speech.Element("Rank").Value.ToString();
                        r.Speaker = Speech.Element("Speaker").Value.ToString();
                        r.Title = Speech.Element("Title").Value.ToString().Replace("&amp;", "&").Replace("&quot;", "\"").Replace("&nbsp;", "");
                        r.AudioFile = Speech.Element("AudioFile").Value.ToString();
                        r.Hyperlink = Speech.Element("Hyperlink").Value.ToString();
                        listTopSpeechSpeaker.Add(r);
                    }
                    App.sessionData.currentTopSpeechesbySpeaker = listTopSpeechSpeaker;
                    this.SpeakerList.ItemsSource = listTopSpeechSpeaker.ToList();
                }
                catch (Exception excp)
                {
                    MessageBox.Show(excp.Message.ToString());
                }

                var SpeechUriTitle = new Uri("Xml/TopSpeeches.xml", UriKind.Relative);
                List<TopSpeech> listTopSpeechTitle = new List<TopSpeech>();
                try
                {
                    // "&quot;" is stripped for ordering only, so a quoted title sorts by its first
                    // word. The displayed title still gets a real quote mark.
                    var SpeechList = from title in Utilities.SimpleStreamAxis(SpeechUriTitle.ToString(), "TopSpeeches") orderby title.Element("Title").Value.Replace("&quot;", "") select title;
                    foreach (var Speech in SpeechList)
                    {
                        TopSpeech r = new TopSpeech();
                        r.Rank = Speech.Element("Rank").Value.ToString();
                        r.Speaker = Speech.Element("Speaker").Value.ToString();
                        r.Title = Speech.Element("Title").Value.ToString().Replace("&amp;", "&").Replace("&quot;", "\"").Replace("&nbsp;", "");
                        r.AudioFile = Speech.Element("AudioFile").Value.ToString();
                        r.Hyperlink = Speech.Element("Hyperlink").Value.ToString();
                        listTopSpeechTitle.Add(r);
                    }
                    // As with the other orderings, this list and TitleList's items share one
                    // order. A title selection's index therefore points into this list.
                    App.sessionData.currentTopSpeechesbyTitle = listTopSpeechTitle;
                    this.TitleList.ItemsSource = listTopSpeechTitle.ToList();
                }
                catch (Exception excp)
                {
                    MessageBox.Show(excp.Message.ToString());
                }
                #endregion
            }

        }

        /// <summary>
        /// Sets the rank flag after the -1 check, so only a real selection marks rank as the
        /// source list. Speech.xaml tests rank first, then speaker, then title.
        /// </summary>
        private void RankList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection also raises this event, with index -1. The guard makes that
            // case return without navigating.
            if (RankList.SelectedIndex == -1)    //Selected Index != -1 indicates actual selection in the listbox
            {
                return;
            }
            App.sessionData.isRankLoaded = true;
            // SelectedItem is one of the TopSpeech objects built in LoadTopSpeeches, so the cast
            // holds for items bound from that list.
            TopSpeech ts = (TopSpeech)RankList.SelectedItem;
            App.sessionData.speaker = ts.Speaker.ToString();
            // Speech.xaml reads Rank from this entry of currentTopSpeechesbyRank to pick which
            // speech file to open.
            App.sessionData.currentTopSpeechIndex = RankList.SelectedIndex;
            NavigationService.Navigate(new Uri("/Speech.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Does the same steps as the rank handler but marks the speaker list as the source.
        /// Speech.xaml tests isRankLoaded first, so this path is taken only while that flag is
        /// false, and Speech's back-key handler clears it on the way back.
        /// </summary>
        private void SpeakerList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SpeakerList.SelectedIndex == -1)    //Selected Index != -1 indicates actual selection in the listbox
            {
                return;
            }
            App.sessionData.isSpeakerLoaded = true;

            if (App.sessionData.currentTopSpeechIndex.ToString() != "")
            {
                App.sessionData.currentTopSpeechIndex = 0;
            }

            TopSpeech ts = (TopSpeech)SpeakerList.SelectedItem;
            App.sessionData.speaker = ts.Speaker.ToString();
            // This index points into currentTopSpeechesbySpeaker. Position 5, for example, picks
            // the sixth entry in speaker order, not rank 6.
            App.sessionData.currentTopSpeechIndex = SpeakerList.SelectedIndex;
            NavigationService.Navigate(new Uri("/Speech.xaml", UriKind.Relative));
        }

        /// <summary>
        /// The title-list counterpart: it marks title as the source and stores the index into
        /// currentTopSpeechesbyTitle. Speech.xaml tests this flag last.
        /// </summary>
        private void TitleList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (TitleList.SelectedIndex == -1)    //Selected Index != -1 indicates actual selection in the listbox
            {
                return;
            }
            App.sessionData.isTitleLoaded = true;

            if (App.sessionData.currentTopSpeechIndex.ToString() != "")
            {
                App.sessionData.currentTopSpeechIndex = 0;
            }

            TopSpeech ts = (TopSpeech)TitleList.SelectedItem;
            App.sessionData.speaker = ts.Speaker.ToString();
            App.sessionData.currentTopSpeechIndex = TitleList.SelectedIndex;
            NavigationService.Navigate(new Uri("/Speech.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Clears and hides the notification panel, then rebuilds all lists. The session lists are
        /// replaced only for orderings that load without error.
        /// </summary>
        private void btnNotification_Click(object sender, RoutedEventArgs e)
        {
            txtNotification.Text = "";
            stackNotification.Visibility = Visibility.Collapsed;
            this.LoadTopSpeeches();
        }

        /// <summary>
        /// Opens the marketplace detail page so the user can buy. Any exception from showing the
        /// task is caught and ignored, which leaves the user on this page.
        /// </summary>
        private void btnBuy_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask();
                marketplaceDetailTask.Show();
            }
            catch 
            { 
            }
        }
    }
}
