/*
 * Holds the Visual Basic .NET settings for how resource names are suggested, stored through
 * OptionsBase under keys that start with ID. Instance returns the VBOptions registered in the
 * shell, or the static Default object when there is none. Both objects read and write the same
 * global settings keys because OptionsId is constant.
 */
namespace SydeLor.RGreatEx.Options.Languages
{
    using JetBrains.ComponentModel;
    using JetBrains.Shell;

    using SydeLor.RGreatEx.Resources;

    [ShellComponentImplementation]
    [ShellComponentInterface(ProgramConfigurations.ALL)]
    public class VBOptions : OptionsBase
    {
        internal const string ID = "SydeLor.RGreatEx.Options.Languages.VBOptions";

        private static readonly VBOptions Default = new VBOptions();

        /// <summary>
        /// SuggestionUserTemplate returns this value until a template has been saved.
        /// </summary>
        private const string UserTemplateDefaultValue = "SR_[TypeName]_[MemberName]_[StringContent]";

        public static VBOptions Instance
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

        public SuggestionsKind SuggestionsKind
        {
            get
            {
                // Stored as an integer; Smart is returned when nothing is saved or when reading
                // fails.
                return GetInteger("SuggestionsKind", SuggestionsKind.Smart);
            }

            set
            {
                SetInteger("SuggestionsKind", (int)value);
            }
        }

        public string SuggestionUserTemplate
        {
            get
            {
                return GetString("SuggestionUserTemplate", UserTemplateDefaultValue);
            }

            set
            {
                SetString("SuggestionUserTemplate", value);
            }
        }
    }
}
