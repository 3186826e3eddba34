/*
 * Event arguments naming which NyxSettings.SettingsType changed; the value is
 * default(SettingsType) until assigned.
 */
using System;

namespace Nyx
{
    public class SettingsChangedEventArgs : System.EventArgs
    {
        private NyxSettings.SettingsType settingsType;
        public NyxSettings.SettingsType SettingsType
        {
            get { return settingsType; }
            set { settingsType = value; }
        }        
    }
}
