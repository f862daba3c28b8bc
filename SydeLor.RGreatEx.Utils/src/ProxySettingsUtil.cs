/*
 * Loads and stores proxy settings in the global settings table under fixed keys. Both directions
 * tolerate the table being unavailable: loading then returns default settings, and saving does
 * nothing. The stored flag means "use the default proxy", so it is the inverse of CustomProxy in
 * both directions.
 */
using System;
using JetBrains.Application;
using JetBrains.Application.Communication;
using JetBrains.Util;
using JetBrains.Util.DataStructures;
using SydeLor.Annotations;

namespace SydeLor.RGreatEx.Utils
{
    public static class ProxySettingsUtil
    {
        [NotNull]
        public static ProxySettings LoadSettings()
        {
            // Built before the table lookup, so callers always get an object, with defaults when
            // the table is missing.
            ProxySettings settings = new ProxySettings();
            GlobalSettingsTable table = GetGlobalSettings();
            if (table != null)
            {
                // A missing key reads as true, which yields CustomProxy false, so the default
                // proxy is used.
                settings.CustomProxy.SetValue(!table.GetBoolean("JiraUseDefaultProxy", true));
                settings.Host.SetValue(table.GetString("JiraProxyHost", string.Empty));
                // A missing port reads as 0.
                settings.Port.SetValue(table.GetInteger("JiraProxyPort", 0));
                settings.Login.SetValue(table.GetString("JiraProxyLogin", string.Empty));
                settings.Password.SetValue(table.GetString("JiraProxyPassword", string.Empty));
            }

            return settings;
        }

        public static void Save([NotNull] this ProxySettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException("settings");

            GlobalSettingsTable table = GetGlobalSettings();
            if (table != null)
            {
                // Negated back, so saving and then loading keeps the same CustomProxy value.
                table.SetBoolean("JiraUseDefaultProxy", !settings.CustomProxy.GetValue());
                table.SetString("JiraProxyHost", settings.Host.GetValue());
                table.SetInteger("JiraProxyPort", settings.Port.GetValue());
                table.SetString("JiraProxyLogin", settings.Login.GetValue());
                table.SetEncryptedString("JiraProxyPassword", settings.Password.GetValue());
            }
        }

        /// <summary>
        /// Returns null instead of throwing when the table cannot be obtained; the exception is
        /// logged silently.
        /// </summary>
        [CanBeNull]
        private static GlobalSettingsTable GetGlobalSettings()
        {
            GlobalSettingsTable settings = null;
            try
            {
                settings = GlobalSettingsTable.Instance;
            }
            catch (Exception exception)
            {
                Logger.LogExceptionSilently(exception);
            }
            return settings;
        }
    }
}
