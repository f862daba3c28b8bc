namespace SydeLor.RGreatEx.Options.Languages
{
    using JetBrains.ComponentModel;
    using JetBrains.Shell;

    using SydeLor.RGreatEx.Resources;
    using SydeLor.RGreatEx.Services.PSI;

    /// <summary>
    /// Options for C# language
    /// </summary>
    [ShellComponentImplementation]
    [ShellComponentInterface(ProgramConfigurations.ALL)]
    public class CSharpOptions : OptionsBase
    {
        #region Constants and Fields
                
        /// <summary>
        /// Default user template value for the suggestions.
        /// This example creates the following resource string names (when StringContent is equal to "Que").
        /// SR_Default_HelloWorldMetod_Que 
        /// SR_ForestGum_HaveBox_Que
        /// SR_ForestGum_Main_Que
        /// </summary>
        private const string UserTemplateDefaultValue = "SR_[TypeName]_[MemberName]_[StringContent]";
        /// <summary>
        /// This is the settings key prefix. Changing it orphans values that were already stored.
        /// </summary>
        internal const string ID = "SydeLor.RGreatEx.Options.Languages.CSharpOptions";

        /// <summary>
        /// This instance is returned by Instance only when the shell has no registered
        /// CSharpOptions component.
        /// </summary>
        private static readonly CSharpOptions Default = new CSharpOptions();

        #endregion

        #region Properties

        public static CSharpOptions Instance
        {
            get
            {
                return GetOptions(Default);
            }
        }

        public override string OptionsId
        {
            get
            {
                return ID;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [suppress use resource warning].
        /// </summary>
        /// <value>
        ///     <c>true</c> if [suppress use resource warning]; otherwise, <c>false</c>.
        /// </value>
        public bool SuppressUseResourceWarning
        {
            get
            {
                return GetBoolean("SuppressUseResourceWarning", false);
            }

            set
            {
                SetBoolean("SuppressUseResourceWarning", value);
            }
        }

        /// <summary>
        /// Gets or sets the string suppression options .
        /// </summary>
        /// <value>The string kind.</value>
        public StringKind SuppressUseResourceWarningFor
        {
            get
            {
                // The value is stored as an int. An unknown stored number comes back as an
                // undefined StringKind value rather than the default.
                return GetInteger<StringKind>("SuppressUseResourceWarningFor", StringKind.Regular);
            }

            set
            {
                SetInteger("SuppressUseResourceWarningFor", (int)value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [suppress move string warning].
        /// </summary>
        /// <value>
        ///     <c>true</c> if [suppress move string warning]; otherwise, <c>false</c>.
        /// </value>
        public bool SuppressMoveStringWarning
        {
            get
            {
                return GetBoolean("SuppressMoveStringWarning", false);
            }

            set
            {
                SetBoolean("SuppressMoveStringWarning", value);
            }
        }

        /// <summary>
        /// Gets or sets the suppress move string warning for.
        /// </summary>
        /// <value>The suppress move string warning for.</value>
        public StringKind SuppressMoveStringWarningFor
        {
            get
            {
                return GetInteger<StringKind>("SuppressMoveStringWarningFor", StringKind.Regular);
            }

            set
            {
                SetInteger("SuppressMoveStringWarningFor", (int)value);
            }
        }

        /// <summary>
        /// Gets or sets the kind of the suggestions.
        /// </summary>
        /// <value>The kind of the suggestions.</value>
        public SuggestionsKind SuggestionsKind
        {
            get
            {
                // The number stored here is also used by the option pages as a combo box index, so
                // the enum values must stay contiguous from zero.
                return GetInteger("SuggestionsKind", SuggestionsKind.Smart);
            }

            set
            {
                SetInteger("SuggestionsKind", (int)value);
            }
        }

        /// <summary>
        /// Gets or sets the suggestion user template.
        /// </summary>
        /// <value>The suggestion user template.</value>
        public string SuggestionUserTemplate
        {
            get
            {
                // An empty string that was saved earlier is returned as it is; the template
                // default applies only when no value is stored.
                return GetString("SuggestionUserTemplate", UserTemplateDefaultValue);
            }

            set
            {
                SetString("SuggestionUserTemplate", value);
            }
        }
        
        #endregion
    }
}
