/*
 * Event arguments holding a single restart flag, false until the sender or a handler sets it.
 */
using System;

namespace Nyx
{
    public class ControlAppEventArgs : System.EventArgs
    {
        private bool restartApp;

        public bool RestartApp
        {
            get { return restartApp; }
            set { restartApp = value; }
        }
    }
}
