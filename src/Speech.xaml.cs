/*
 * Shows the full text of one speech picked on the main page. On load it reads from App.sessionData
 * which list was used and the position in it, then looks up that TopSpeech and sets the page title
 * from it. It then opens Xml/{Rank}.xml, whose Speeches elements hold the text. Pressing back
 * clears the source flags and the speaker, so the next selection on the main page leaves exactly
 * one flag set.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using TopSpeeches;
using System.Xml;
using System.Windows.Navigation;
using System.Windows.Messaging;
using Microsoft.Phone.Tasks;
using System.ComponentModel;

namespace TopSpeeches
{
    //Define Speech elements.
    public class Speeches
    {
        public string Speech { get; set; }
        public string Youtube { get; set; }
        public string Photo { get; set; }
    }

    public partial class Speech : PhoneApplicationPage
    {
        private string youtubeURL = "";


        // Constructor
        public Speech()
        {
            InitializeComponent();
        }


        /// <summary>
        /// The flags are tested in the order rank, speaker, title, and the first one that is set
        /// decides which session list gets indexed. For example, if rank 7 sits at index 6 of the
        /// rank list, the file read is Xml/7.xml.
        /// </summary>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            //Set Author name.
            this.HypAboutAuthor.Content = "- " + App.sessionData.speaker.ToString();
            // Both hyperlinks show the speaker that the main page's selection handler stored.
            this.HypShopBooksByAuthor.Content = "Shop books on " + App.sessionData.speaker.ToString();

            if (App.sessionData.isRankLoaded == true)
            {
                #region Display Speech by Index
                PageTitle.Text = App.sessionData.currentTopSpeechesbyRank[App.sessionData.currentTopSpeechIndex].Title.ToString();
                // The file name comes from the Rank text, not from the list position, so a speech
                // opens the same file whichever ordering it was picked from.
                var SpeechUri = new Uri("Xml/" + App.sessionData.currentTopSpeechesbyRank[App.sessionData.currentTopSpeechIndex].Rank.ToString() + ".xml", UriKind.Relative);
                try
                {
                    // Each Speeches element replaces txtSpeech.Text in turn, so when there are
                    // several, only the last one stays. When there are none, the text box keeps
                    // what it had.
                    var SpeechList = from speech in Utilities.SimpleStreamAxis(SpeechUri.ToString(), "Speeches") select speech;
                    foreach (var Speech in SpeechList)
                    {
                        txtSpeech.Text = Speech.Element("Speech").Value.ToString();
                    }
                }
                catch (Exception excp)
                {
                    // A missing or malformed file shows its error message and leaves the title
                    // that was already set above.
                    MessageBox.Show(excp.Message.ToString());
                }
                #endregion
            }
            else if (App.sessionData.isSpeakerLoaded == true)
            {
                // Does the same lookup as the rank path, but through the speaker-ordered list with
                // the same stored index.
                PageTitle.Text = App.sessionData.currentTopSpeechesbySpeaker[App.sessionData.currentTopSpeechIndex].Title.ToString();
                var SpeechUri = new Uri("Xml/" + App.sessionData.currentTopSpeechesbySpeaker[App.sessionData.currentTopSpeechIndex].Rank.ToString() + ".xml", UriKind.Relative);
                try
                {
                    var SpeechList = from speech in Utilities.SimpleStreamAxis(SpeechUri.ToString(), "Speeches") select speech;
                    foreach (var Speech in SpeechList)
                    {
                        txtSpeech.Text = Speech.Element("Speech").Value.ToString();
                    }
                }
                catch (Exception excp)
                {
                    MessageBox.Show(excp.Message.ToString());
                }
            }

            else if (App.sessionData.isTitleLoaded == true)
            {
                // Looks the entry up in the title-ordered list, the last of the three sources
                // tested.
                PageTitle.Text = App.sessionData.currentTopSpeechesbyTitle[App.sessionData.currentTopSpeechIndex].Title.ToString();
                var SpeechUri = new Uri("Xml/" + App.sessionData.currentTopSpeechesbyTitle[App.sessionData.currentTopSpeechIndex].Rank.ToString() + ".xml", UriKind.Relative);
                try
                {
                    var SpeechList = from speech in Utilities.SimpleStreamAxis(SpeechUri.ToString(), "Speeches") select speech;
                    foreach (var Speech in SpeechList)
                    {
                        // Only the title-list path unescapes "&amp;" in the speech text.
                        txtSpeech.Text = Speech.Element("Speech").Value.ToString().Replace("&amp;", "&");
                    }
                }
                catch (Exception excp)
                {
                    MessageBox.Show(excp.Message.ToString());
                }
            }
        }

        /// <summary>
        /// Navigates without clearing the session values. Only the back-key handler resets them.
        /// </summary>
        private void HypAboutAuthor_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/AuthorDetails.xaml", UriKind.Relative));
        }

        private void HypShopBooksByAuthor_Click(object sender, RoutedEventArgs e)
        {
            // Spaces in the speaker name become '+' for the query string, so a name like "A B" is
            // sent as "A+B". No other characters are encoded.
            var amazonQueryURL = "http://www.amazon.com/gp/aw/s/ref=is_box_?k=" + App.sessionData.speaker.ToString().Replace(" ", "+") + "%26tag%3DYOUR_ASSOCIATE_TAG";

            var wbTask = new WebBrowserTask();

            wbTask.URL = amazonQueryURL;

            // Opens the built URL in the phone's browser.
            wbTask.Show();
        }

        /// <summary>
        /// Clears all three flags and the speaker but leaves the stored lists and the index in
        /// place. The main page's handlers set fresh values before the next navigation here. The
        /// event is not cancelled, so the back navigation goes ahead.
        /// </summary>
        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            App.sessionData.isRankLoaded = false;
            App.sessionData.isSpeakerLoaded = false;
            App.sessionData.isTitleLoaded = false;
            App.sessionData.speaker = "";

 
        }

    }
}
