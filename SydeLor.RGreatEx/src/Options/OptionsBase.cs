/*
 * Base for option components that keep their values in the global settings table, each under a key
 * built from the subclass's OptionsId and a property name. Getters return the supplied default
 * when GlobalSettingsTable.Instance is null, and setters then do nothing, so such writes are not
 * stored. GetOptions resolves the shell's registered component of a given type and falls back to a
 * default instance.
 */
namespace SydeLor.RGreatEx.Options
{
    using System;

    using JetBrains.Shell;
    using JetBrains.Util;

    using SydeLor.RGreatEx.Common;

    public abstract class OptionsBase : IShellComponent
    {
        /// <summary>
        /// Gets unique Ad-In Options ID.
        /// </summary>
        /// <value>The factory id.</value>
        /// <remarks>For any Add-In should be override como to new identifier.</remarks>
        public abstract string OptionsId { get; }

        /// <summary>
        /// Only logs the options ID at verbose level.
        /// </summary>
        public virtual void Init()
        {
            Logger.LogMessage(LoggingLevel.VERBOSE, string.Format("Init {0}", this.OptionsId));
        }

        public virtual void Dispose()
        {
        }

      #region Methods

        /// <summary>
        /// Gets component options
        /// </summary>
        /// <typeparam name="T">Type of the options component</typeparam>
        /// <param name="defaultOptions">Default value</param>
        /// <returns>New type of options or default value if the options type does not exists.</returns>
        public static T GetOptions<T>(T defaultOptions) where T : OptionsBase
        {
            Assertion.IsNotNull(defaultOptions, "defaultOptions");

            // A registered component is preferred, and defaultOptions is returned only when the
            // shell has none of type T.
            T options = Shell.Instance.GetComponent<T>();
            if (options == null)
            {
                return defaultOptions;
            }

            return options;
        }


        protected void SetBoolean(string propertyName, bool value)
        {
            Assertion.IsNotNullOrEmpty(propertyName, "propertyName");

            GlobalSettingsTable settingsTable = GlobalSettingsTable.Instance;
            if (settingsTable == null)
            {
                return;
            }

            settingsTable.SetBoolean(this.GetPropertyFullName(propertyName), value);
        }

        protected bool GetBoolean(string propertyName, bool defaultValue)
        {
            Assertion.IsNotNullOrEmpty(propertyName, "propertyName");
            
            GlobalSettingsTable settingsTable = GlobalSettingsTable.Instance;
            if (settingsTable == null)
            {
                return defaultValue;
            }

            return settingsTable.GetBoolean(this.GetPropertyFullName(propertyName), defaultValue);
        }
        
        protected void SetString(string propertyName, string value)
        {
            Assertion.IsNotNullOrEmpty(propertyName, "propertyName");

            GlobalSettingsTable settingsTable = GlobalSettingsTable.Instance;
            if (settingsTable == null)
            {
                return;
            }

            settingsTable.SetString(this.GetPropertyFullName(propertyName), value);
        }

        protected string GetString(string propertyName, string defaultValue)
        {
            Assertion.IsNotNullOrEmpty(propertyName, "propertyName");

            GlobalSettingsTable settingsTable = GlobalSettingsTable.Instance;
            if (settingsTable == null)
            {
                return defaultValue;
            }

            return settingsTable.GetString(this.GetPropertyFullName(propertyName),defaultValue);
        }
        
        /// <summary>
        /// Handles enum-typed settings by boxing: the default is unboxed to int for the table, and
        /// the stored int is unboxed back to T. For example, GetInteger("SuggestionsKind",
        /// SuggestionsKind.Smart) passes Smart's integer value as the default and returns the
        /// stored integer as a SuggestionsKind.
        /// </summary>
        protected T GetInteger<T>(string propertyName, T defaultValue)
        {
            Assertion.IsNotNullOrEmpty(propertyName, "propertyName");

            GlobalSettingsTable settingsTable = GlobalSettingsTable.Instance;
            try
            {
                if (settingsTable != null)
                {
                    // Unboxing succeeds only when T is int or an int-backed enum; any other T
                    // throws here.
                    return (T)(object)settingsTable.GetInteger(this.GetPropertyFullName(propertyName), (int)(object)defaultValue);
                }

                return defaultValue;
            }
            catch (Exception ex)
            {
                // Any exception, including a failed cast, is logged without being rethrown, and
                // the default is returned.
                Logger.LogExceptionSilently(ex);
                return defaultValue;
            }
        }
        
        /// <summary>
        /// Takes a plain int, so enum properties cast their value before calling, as in
        /// SetInteger(name, (int)value).
        /// </summary>
        protected void SetInteger(string propertyName, int value)
        {
            Assertion.IsNotNullOrEmpty(propertyName, "propertyName");

            GlobalSettingsTable settingsTable = GlobalSettingsTable.Instance;
            if (settingsTable == null)
            {
                return;
            }

            settingsTable.SetInteger(this.GetPropertyFullName(propertyName), value);
        }


        /// <summary>
        /// Gets property full name.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>Property full name.</returns>
        private string GetPropertyFullName(string propertyName)
        {
            // The key is OptionsId, a dot, and the property name. For example,
            // SydeLor.RGreatEx.Options.Languages.VBOptions with SuggestionsKind gives
            // SydeLor.RGreatEx.Options.Languages.VBOptions.SuggestionsKind, and every instance
            // with the same OptionsId shares that key.
            Assertion.IsNotNullOrEmpty(propertyName, "propertyName");
            Assertion.IsNotNullOrEmpty(this.OptionsId, "OptionsId");

            // Adding a char to a string appends it as text, not as a number.
            return this.OptionsId + '.' + propertyName;
        }

      #endregion
    }
}
