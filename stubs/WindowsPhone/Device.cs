// A plain stand-in for the phone itself: it launches the app, shows its pages as lines of text,
// keeps a log of what the phone's own parts (message box, browser, marketplace) did, and takes
// the same commands from the console and from tests.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace WindowsPhone
{
    public static class Device
    {
        internal static PhoneApplicationFrame Frame;

        /// <summary>What the phone's message box, browser and marketplace did, in order.</summary>
        public static List<string> Log { get; } = new List<string>();

        public static bool Running { get; private set; }

        public static PhoneApplicationPage Page => Frame?.Content as PhoneApplicationPage;

        /// <summary>
        /// Starts the app from its folder: Launching, then the default task's page in
        /// Properties/WMAppManifest.xml.
        /// </summary>
        public static void Launch(Application app)
        {
            Directory.SetCurrentDirectory(Path.GetDirectoryName(app.GetType().Assembly.Location));
            Running = true;
            PhoneApplicationService.Current.RaiseLaunching();
            XElement task = XDocument.Load("Properties/WMAppManifest.xml").Descendants().First(e => e.Name.LocalName == "DefaultTask");
            Frame.Navigate(new Uri("/" + (string)task.Attribute("NavigationPage"), UriKind.Relative));
        }

        /// <summary>
        /// tap NAME [INDEX], back, deactivate, activate or quit. An exception that escapes the
        /// app's handlers is raised as Application.UnhandledException.
        /// </summary>
        public static void Command(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (words.FirstOrDefault())
                {
                    case null:
                        break;
                    case "tap":
                        Tap(words.Length > 1 ? Page.FindName(words[1]) : null, words);
                        break;
                    case "back":
                        var args = new CancelEventArgs();
                        Page.RaiseBackKeyPress(args);
                        if (!args.Cancel && !Frame.GoBack())
                        {
                            PhoneApplicationService.Current.RaiseClosing();
                            Running = false;
                        }
                        break;
                    case "deactivate":
                        PhoneApplicationService.Current.RaiseDeactivated();
                        break;
                    case "activate":
                        PhoneApplicationService.Current.RaiseActivated();
                        Frame.Show(Page);
                        break;
                    case "quit":
                        Running = false;
                        break;
                    default:
                        Console.WriteLine("unknown command: " + line);
                        break;
                }
            }
            catch (Exception exception)
            {
                if (!Application.Current.RaiseUnhandledException(exception))
                    Log.Add("unhandled exception: " + (exception.InnerException ?? exception).Message);
            }
        }

        private static void Tap(object element, string[] words)
        {
            if (element is ListBox list)
                list.SelectedIndex = words.Length > 2 ? int.Parse(words[2]) : 0;
            else if (element is ButtonBase button)
                button.RaiseClick();
            else
                Console.WriteLine("unknown name: " + string.Join(" ", words.Skip(1)));
        }

        /// <summary>The page's class, then what each visible element shows, in order.</summary>
        public static string Screen()
        {
            var lines = new List<string> { "== " + Page.GetType().Name };
            Show(Page, lines);
            return string.Join(Environment.NewLine, lines);
        }

        private static void Show(FrameworkElement element, List<string> lines)
        {
            if (element.Visibility != Visibility.Visible)
                return;
            lines.AddRange(element.Lines);
            foreach (FrameworkElement child in element.Elements)
                Show(child, lines);
        }

        /// <summary>
        /// Launches the app and takes commands from the console until quit, the app's end or the
        /// end of input, printing the screen and the new log lines after each.
        /// </summary>
        public static void Run(Application app)
        {
            Launch(app);
            int shown = 0;
            while (true)
            {
                Console.WriteLine(Running ? Screen() : "== the app has closed");
                for (; shown < Log.Count; shown++)
                    Console.WriteLine(Log[shown]);
                string line = Running ? Console.ReadLine() : null;
                if (line == null || line.Trim() == "quit")
                    break;
                Console.WriteLine("> " + line);
                Command(line);
            }
        }
    }
}
