/*
 * Opens a page whose web browser, once loaded, shows the mobile encyclopedia article for the
 * speaker held in the shared session data.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace TopSpeeches
{
    public partial class AuthorDetails : PhoneApplicationPage
    {
        public AuthorDetails()
        {
            InitializeComponent();
            authorwebBrowser.Loaded += authorwebBrowser_OnLoaded;
        }

        /// <summary>
        /// Spaces become underscores to form the article path, so "First Last" loads
        /// wiki/First_Last; an empty speaker, as after resetValues, loads just the wiki/ path.
        /// </summary>
        void authorwebBrowser_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Open the mobile encyclopedia article about the current speaker
            authorwebBrowser.Navigate(new Uri("http://en.m.wikipedia.org/wiki/" + App.sessionData.speaker.ToString().Replace(" ", "_"), UriKind.Absolute));
        }

    }
}
