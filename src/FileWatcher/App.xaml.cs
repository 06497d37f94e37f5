/*
 * Entry point that runs the WPF application only in the first instance, identified by a named
 * mutex taken from settings; later launches are routed to SignalExternalCommandLineArgs instead.
 */
using System;
using System.Collections.Generic;
using Microsoft.Shell;

using Settings = FileWatcher.Properties.Settings;

namespace FileWatcher
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class  App : ISingleInstanceApp
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Usage", "CA2210:AssembliesShouldHaveValidStrongNames")]
        [System.STAThreadAttribute()]
        public static void Main()
        {
            string mutexName = Settings.Default.SingleInstanceMutexName.ToString();

            if (SingleInstance<App>.InitializeAsFirstInstance(mutexName))
            {
                try
                {
                    var app = new App();
                    app.InitializeComponent();

                    app.Run();
                }
                finally
                {
                    // Releases the single-instance registration even if Run throws.
                    SingleInstance<App>.Cleanup();
                }
            }
        }

        public bool SignalExternalCommandLineArgs(IList<string>  args)
        {
            var wnd = MainWindow as MainWindow;
            // The passed arguments are not used; a repeat launch only brings the existing main
            // window to the front.
            wnd.BringOnTop();

            return true;
        }
    }
}
