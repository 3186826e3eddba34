/*
 * Entry point: sends unhandled exceptions from the UI thread and from elsewhere to one
 * ThreadExceptionHandler, then runs the NyxMain form's message loop.
 */
using System;
using System.Windows.Forms;
using Nyx.Classes;

namespace Nyx
{
    static class Program
    {

        /// <summary>
        /// Windows Forms dialogs and the clipboard need a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main()
        {
            var ter = new ThreadExceptionHandler();

            // for Windows Forms exceptions
            Application.ThreadException +=
              new System.Threading.ThreadExceptionEventHandler(
                ter.Application_ThreadException);

            // for any other exceptions
            AppDomain.CurrentDomain.UnhandledException +=
              new UnhandledExceptionEventHandler(
                ter.Application_UnhandledException);

            // init app
            Application.EnableVisualStyles();
            // This must run before the first window is created.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new NyxMain());
        }
    }
}
