/*
 * Carries the tag of a changed setting with its old and new values, boxed as objects so one type
 * serves settings of any value type.
 */
using System;

namespace GalriRa.Apps.Settings
{
    public class SettingChangedEventArgs : EventArgs
    {
        public SettingChangedEventArgs(string appSetting, object oldValue, object newValue)
        {
            Setting = appSetting;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public string Setting { get; }

        public object OldValue { get; }

        public object NewValue { get; }
    }
}
