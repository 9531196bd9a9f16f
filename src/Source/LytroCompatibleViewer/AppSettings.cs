namespace BrameTix.TheViewer
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Windows.Media;
    using Microsoft.Win32;
    using ELTADEX.DravaRel.Win32;

    public class AppSettings
    {
        const string RegistryBase = @"Software\BrameTix\The Viewer";

        static readonly string Version = typeof(AppSettings).Assembly.GetName().Version.ToString();
        readonly string _key;
        static AppSettings _default = new AppSettings(RegistryBase);
        public static AppSettings Default { get { return _default; } }
        AppSettings(string key) { _key = key; }

        /// <summary>
        /// CallerMemberName makes the calling property's name the value name. A missing key returns
        /// the default without creating it.
        /// </summary>
        T Get<T>(T defaultValue = default(T), [CallerMemberName]string name = null)
        {
            using (var skey = Registry.CurrentUser.OpenSubKey(_key))
                if (skey != null) return RegistryEx.GetValue(skey, name, defaultValue, RegistryValueOptions.None);
            return defaultValue;
        }

        void Set<T>(T value, [CallerMemberName]string name = null)
        {
            // CreateSubKey creates the key on the first write.
            using (var skey = Registry.CurrentUser.CreateSubKey(_key))
                if (skey != null) skey.SetValue(name, value, RegistryEx.CalculateValueKind(value));
        }

        /// <summary>
        /// Stored as 1 or 0; a missing value reads as 0, so the default is false.
        /// </summary>
        public bool AutoUpdateCheck { get { return Get<int>(name: "AutoUpdateCheck") != 0; } set { Set<int>(value ? 1 : 0); } }
        /// <summary>
        /// Stored as ticks; a missing value gives zero ticks, DateTime.MinValue.
        /// </summary>
        public DateTime LastUpdateCheck { get { return new DateTime(Get<long>(name: "LastUpdateCheck")); } set { Set<long>(value.Ticks); } }
        public string FeedbackFrom { get { return Get(string.Empty); } set { Set(value); } }
        /// <summary>
        /// Stored as the enum's integer; Uniform when missing.
        /// </summary>
        public Stretch ImageStretch { get { return (Stretch)Get((int)Stretch.Uniform); } set { Set((int)value); } }

        // The key is shared by all versions: settings are pending until this version has upgraded them.
        public bool SettingsUpdatePending { get { return Get(string.Empty, "SettingsVersion") != Version; } set { Set(value ? string.Empty : Version, "SettingsVersion"); } }

        // Brings the values stored by an earlier version to this version's kinds, and stores the defaults of missing ones.
        public void Upgrade()
        {
            AutoUpdateCheck = AutoUpdateCheck;
            LastUpdateCheck = LastUpdateCheck;
            FeedbackFrom = FeedbackFrom;
            ImageStretch = ImageStretch;
        }

        // Every value is written when set: this flushes the key to disk.
        public void Save()
        {
            using (var skey = Registry.CurrentUser.OpenSubKey(_key))
                if (skey != null) skey.Flush();
        }
    }
}
