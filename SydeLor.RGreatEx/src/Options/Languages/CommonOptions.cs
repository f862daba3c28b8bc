/*
 * Stores the plug-in's settings shared by all languages: flags, plus lists of region names and
 * file masks. Each property reads and writes one named value through the OptionsBase helpers and
 * passes a default for when nothing is stored. Each list is stored as one string joined with
 * Environment.NewLine and split again when read.
 */
using System;
using JetBrains.ActionManagement;
using JetBrains.ComponentModel;
using JetBrains.CommonControls;
using JetBrains.Shell;
using JetBrains.Util;

namespace SydeLor.RGreatEx.Options.Languages
{
    [ShellComponentInterface(ProgramConfigurations.ALL)]
    [ShellComponentImplementation]
    public class CommonOptions : OptionsBase
    {
        /// <summary>
        /// Default region names, one per line, joined with Environment.NewLine so the getter can
        /// split them on it.
        /// </summary>
        private static readonly string Regions =
            "Don't localize" + Environment.NewLine +
            "Designer generated code" + Environment.NewLine +
            "Component Designer generated code" + Environment.NewLine +
            "Windows Form Designer generated code" + Environment.NewLine +
            "Web Form Designer generated code";

        /// <summary>
        /// Default file masks, joined the same way as Regions so the FileMasks getter can split
        /// them.
        /// </summary>
        private static readonly string fileMasks =
            "*.Designer" + Environment.NewLine +
            "*.Generated";

        internal const string ID = "SydeLor.RGreatEx.Options.Languages.AllLanguagesOptions";

        /// <summary>
        /// Default is passed to GetOptions on every read; the property never caches a result
        /// itself.
        /// </summary>
        public static CommonOptions Instance
        {
            get { return GetOptions<CommonOptions>(Default); }
        }

        private static readonly CommonOptions Default = new CommonOptions();

        public override string OptionsId
        {
            get { return ID; }
        }

        public bool SuppressMoveWhenReplaceActionIsAvailable
        {
            // Both accessors use "SuppressMoveWhenReplaceActionIsActive", which is not the
            // property name; a stored value is read back only if the getter and setter keep the
            // same key string.
            get { return GetBoolean("SuppressMoveWhenReplaceActionIsActive", true); }
            set { SetBoolean("SuppressMoveWhenReplaceActionIsActive", value); }
        }

        public bool SuppressMoveWhenReplaceWarningIsAvailable
        {
            get { return GetBoolean("SuppressMoveWhenReplaceWarningIsAvailable", true); }
            set { SetBoolean("SuppressMoveWhenReplaceWarningIsAvailable", value); }
        }

        public string[] RegionNames
        {
            get
            {
                // RemoveEmptyEntries drops blank lines, so setting { "A", "", "B" } stores "A", an
                // empty line, "B" and reads back { "A", "B" }.
                return GetString("RegionNames", Regions)
                    .Split(new string[] {Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries);
            }
            // string.Join throws ArgumentNullException for a null array, so the setter needs an
            // array, even an empty one.
            set { SetString("RegionNames", string.Join(Environment.NewLine, value)); }
        }

        public string[] FileMasks
        {
            get
            {
                return GetString("FileMasks", fileMasks)
                    .Split(new string[] {Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries);
            }
            // Same round trip as RegionNames: empty masks are dropped on the next read.
            set { SetString("FileMasks", string.Join(Environment.NewLine, value)); }
        }

        public bool UseFileMasks
        {
            get { return GetBoolean("UseFileMasks", true); }
            set { SetBoolean("UseFileMasks", value); }
        }

        public bool UseRegions
        {
            get { return GetBoolean("UseRegions", true); }
            set { SetBoolean("UseRegions", value); }
        }

        public bool UseKeywordsWherePossible
        {
            get { return GetBoolean("UseKeywordsWherePossible", false); }
            set { SetBoolean("UseKeywordsWherePossible", value); }
        }
    }
}
