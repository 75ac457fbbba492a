using System;
using System.IO;
using System.Reflection;
using Android.App;
using ObteVan;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xunit;

// Xamarin.Forms and the console screen are one per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObteVan.Tests
{
    /// <summary>
    /// The app on the console screen, with what the console prints captured.
    /// </summary>
    public static class Phone
    {
        public static StringWriter Output { get; private set; }

        /// <summary>
        /// Runs host/ with the lines as the console's input; it quits at their end.
        /// </summary>
        public static int RunHost(string deniedPermissions, params string[] lines)
        {
            Capture(deniedPermissions);
            Console.SetIn(new StringReader(string.Join("\n", lines)));
            return (int)Assembly.Load("host").EntryPoint.Invoke(null, new object[] { new string[0] });
        }

        /// <summary>
        /// Starts the app as host/ does, settled and ready for typed lines.
        /// </summary>
        public static ConsoleScreen Start(string deniedPermissions = null)
        {
            Capture(deniedPermissions);
            Forms.Init();
            CrossCurrentActivity.Current.Activity = new Activity();
            ConsoleScreen.Current.LoadApplication(new App());
            ConsoleScreen.Current.Settle();
            return ConsoleScreen.Current;
        }

        /// <summary>
        /// Types the lines at the console and waits until the app has settled.
        /// </summary>
        public static void Type(params string[] lines)
        {
            ConsoleScreen.Current.Type(lines);
            ConsoleScreen.Current.Settle();
        }

        private static void Capture(string deniedPermissions)
        {
            Environment.SetEnvironmentVariable("DENIED_PERMISSIONS", deniedPermissions);
            Console.SetOut(Output = new StringWriter());
        }
    }
}
