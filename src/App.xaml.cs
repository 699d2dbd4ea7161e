using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace TopSpeeches
{
    public partial class App : Application
    {
        // Global app values
        public const string AppName = "100 Top Speeches";

        /// <summary>
        /// Process-wide state shared by every page. It is only as durable as the process, which is
        /// why Application_Deactivated copies it to the phone state and Application_Activated
        /// copies it back.
        /// </summary>
        public static class sessionData
        {
            public static bool isRankLoaded { get; set; }
            public static bool isSpeakerLoaded { get; set; }
            public static bool isTitleLoaded { get; set; }
            public static List<TopSpeech> currentTopSpeechesbyRank { get; set; }
            public static List<TopSpeech> currentTopSpeechesbySpeaker { get; set; }
            public static List<TopSpeech> currentTopSpeechesbyTitle { get; set; }
            public static int currentTopSpeechIndex { get; set; }
            public static bool isTrialMode { get; set; }
            public static string speaker { get; set; }
            /// <summary>
            /// Returns every field to its empty state. The speaker becomes an empty string rather
            /// than null, so callers that call ToString on it do not fail after a reset.
            /// </summary>
            public static void resetValues()
            {
                isRankLoaded = false;
                isSpeakerLoaded = false;
                isTitleLoaded = false;
                currentTopSpeechesbyRank = null;
                currentTopSpeechesbySpeaker = null;
                currentTopSpeechesbyTitle = null;
                currentTopSpeechIndex = 0;
                isTrialMode = false;
                speaker = "";

            }
        }

        /// <summary>
        /// Provides easy access to the root frame of the Phone Application.
        /// </summary>
        /// <returns>The root frame of the Phone Application.</returns>
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// Constructor for the Application object.
        /// </summary>
        public App()
        {
            // Global handler for uncaught exceptions.
            UnhandledException += Application_UnhandledException;

            // Standard Silverlight initialization
            InitializeComponent();


            // Phone-specific initialization
            InitializePhoneApplication();

            // Show graphics profiling information while debugging.
            if (Debugger.IsAttached)
            {
                // Display the current frame rate counters.
                Current.Host.Settings.EnableFrameRateCounter = true;

                // Prevent the screen from turning off while under the debugger by disabling
                // the application's idle detection.
                // Caution:- Use this under debug mode only. Application that disables user idle detection will continue to run
                // and consume battery power when the user is not using the phone.
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }

        }

        // Code to execute when the application is launching (eg, from Start)
        // This code will not execute when the application is reactivated
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            // Launching is the only entry point that does not restore state, so the trial flag is
            // set here and again on activation.
            sessionData.isTrialMode = lic.IsTrial();
        }

        // Code to execute when the application is activated (brought to foreground)
        // This code will not execute when the application is first launched
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            // Each key is read only when present and then removed, so keys the app holds on to do
            // not linger in the state dictionary. Application_Deactivated uses Add, which throws
            // on a duplicate key, so a key left in place could make the next Add fail.
            if (PhoneApplicationService.Current.State.ContainsKey("currentTopSpeechesbyRank"))
            {
                // The cast with as leaves the list null if the stored value is not a List of
                // TopSpeech; pages must cope with a null list.
                sessionData.currentTopSpeechesbyRank = PhoneApplicationService.Current.State["currentTopSpeechesbyRank"] as List<TopSpeech>;
                PhoneApplicationService.Current.State.Remove("currentTopSpeechesbyRank");
            }
            if (PhoneApplicationService.Current.State.ContainsKey("isRankLoaded"))
            {
                // The stored value is converted through ToString and parsed back, so it must stay
                // a value whose text form is "True" or "False".
                sessionData.isRankLoaded = Boolean.Parse(PhoneApplicationService.Current.State["isRankLoaded"].ToString());
                PhoneApplicationService.Current.State.Remove("isRankLoaded");
            }
            if (PhoneApplicationService.Current.State.ContainsKey("currentTopSpeechesbySpeaker"))
            {
                sessionData.currentTopSpeechesbySpeaker = PhoneApplicationService.Current.State["currentTopSpeechesbySpeaker"] as List<TopSpeech>;
                PhoneApplicationService.Current.State.Remove("currentTopSpeechesbySpeaker");
            }
            if (PhoneApplicationService.Current.State.ContainsKey("isSpeakerLoaded"))
            {
                sessionData.isSpeakerLoaded = Boolean.Parse(PhoneApplicationService.Current.State["isSpeakerLoaded"].ToString());
                PhoneApplicationService.Current.State.Remove("isSpeakerLoaded");
            }
            if (PhoneApplicationService.Current.State.ContainsKey("currentTopSpeechesbyTitle"))
            {
                sessionData.currentTopSpeechesbyTitle = PhoneApplicationService.Current.State["currentTopSpeechesbyTitle"] as List<TopSpeech>;
                PhoneApplicationService.Current.State.Remove("currentTopSpeechesbyTitle");
            }
            if (PhoneApplicationService.Current.State.ContainsKey("isTitleLoaded"))
            {
                sessionData.isTitleLoaded = Boolean.Parse(PhoneApplicationService.Current.State["isTitleLoaded"].ToString());
                PhoneApplicationService.Current.State.Remove("isTitleLoaded");
            }
            if (PhoneApplicationService.Current.State.ContainsKey("currentTopSpeechIndex"))
            {
                // Parsed from text in the same way as the flags. An index that is not stored keeps
                // whatever value the static field already holds.
                sessionData.currentTopSpeechIndex = Int32.Parse(PhoneApplicationService.Current.State["currentTopSpeechIndex"].ToString());
                PhoneApplicationService.Current.State.Remove("currentTopSpeechIndex");
            }
            if (PhoneApplicationService.Current.State.ContainsKey("speaker"))
            {
                sessionData.speaker = PhoneApplicationService.Current.State["speaker"] as string;
                PhoneApplicationService.Current.State.Remove("speaker");
            }

            // Trial status is read again on every activation, as in Application_Launching, so it
            // always reflects the current license.
            sessionData.isTrialMode = lic.IsTrial();

        }

        // Code to execute when the application is deactivated (sent to background)
        // This code will not execute when the application is closing
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            // Ensure that required application state is persisted here.
            PhoneApplicationService.Current.State.Add("currentTopSpeechesbyRank", sessionData.currentTopSpeechesbyRank);
            // These keys must match those read in Application_Activated exactly; a key written
            // here but never removed there would make this Add throw on the next deactivation.
            PhoneApplicationService.Current.State.Add("isRankLoaded", sessionData.isRankLoaded);
            PhoneApplicationService.Current.State.Add("currentTopSpeechesbySpeaker", sessionData.currentTopSpeechesbySpeaker);
            PhoneApplicationService.Current.State.Add("isSpeakerLoaded", sessionData.isSpeakerLoaded);
            PhoneApplicationService.Current.State.Add("currentTopSpeechesbyTitle", sessionData.currentTopSpeechesbyTitle);
            PhoneApplicationService.Current.State.Add("isTitleLoaded", sessionData.isTitleLoaded);
            PhoneApplicationService.Current.State.Add("currentTopSpeechIndex", sessionData.currentTopSpeechIndex);
            PhoneApplicationService.Current.State.Add("speaker", sessionData.speaker);


        }

        // Code to execute when the application is closing (eg, user hit Back)
        // This code will not execute when the application is deactivated
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }

        // Code to execute if a navigation fails
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // A navigation has failed; break into the debugger
                Debugger.Break();
            }
        }

        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                Debugger.Break();
            }
        }



        #region Phone application initialization

        // Avoid double-initialization
        private bool phoneApplicationInitialized;

        // Do not add any additional code to this method
        private void InitializePhoneApplication()
        {
            // The guard makes a second call a no-op, so the frame and its handlers are attached
            // only once.
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new PhoneApplicationFrame();
            // The root visual is set only after the first navigation completes, which keeps the
            // splash screen up until the first page can draw.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            phoneApplicationInitialized = true;
        }

        // Do not add any additional code to this method
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion

        /// <summary>
        /// Created once with the app object and then queried on both launch and activation.
        /// </summary>
        private Microsoft.Phone.Marketplace.LicenseInformation lic = new Microsoft.Phone.Marketplace.LicenseInformation();
    }

}
