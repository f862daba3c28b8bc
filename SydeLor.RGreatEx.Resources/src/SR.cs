/*
 * Gives the rest of the program typed, static access to localized strings stored in this class's
 * own assembly, under a resource base name equal to the class's full name. Every accessor goes
 * through the lazily built ResourceManager and passes the shared resourceCulture field, so one
 * assignment to Culture redirects all later lookups and all number and date formatting done by the
 * Format methods. Plain properties return the stored text unchanged. Each ...Format method fetches
 * the entry with the same key and fills its placeholders through string.Format. Nothing needs
 * initializing first: the manager is created on the first lookup, and a null culture defers to the
 * calling thread's UI culture.
 */
namespace SydeLor.RGreatEx.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("SydeLor.RGreatEx.Resources.ResxGenerator", "1.1.21.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed class SR {
        
        /// <summary>
        /// Holds the one ResourceManager built on first use and stays null until the
        /// ResourceManager getter runs. Every accessor reaches it only through that getter, so the
        /// not-yet-created case is handled in one place.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// This culture is passed to every GetString call and used as the format provider in every
        /// Format method. It starts null, which makes ResourceManager use the calling thread's
        /// CurrentUICulture for lookups and makes string.Format use the thread's CurrentCulture for
        /// numbers and dates, so the two can differ until a value is assigned. Because the field is
        /// static, one assignment applies to all threads, not only the one that made it.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// The private constructor keeps outside code from creating instances, since every member
        /// is static; the attribute silences the analysis warning that this constructor is never
        /// called.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private SR() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            // Builds the manager on the first read and hands back that same instance afterwards,
            // so whatever resource sets it has already loaded are reused by later lookups instead
            // of being read again.
            get {
                // The check and the assignment are not under a lock. Two threads reading this for
                // the first time at once can each build a manager; the later assignment is the one
                // kept. Both managers use the same base name and assembly, so lookups through
                // either give the same text.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name is this class's full name and the search starts in the
                    // assembly holding this class, so the neutral resources must be embedded there
                    // under that name, with satellite assemblies supplying other cultures.
                    // Construction does not load anything yet. If no neutral resources exist, the
                    // failure first appears as a MissingManifestResourceException from a GetString
                    // call.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SydeLor.RGreatEx.Resources.SR", typeof(SR).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            // Returns the stored override, or null when none has been set; it does not report
            // which culture a lookup actually resolved to after fallback.
            get {
                return resourceCulture;
            }
            // The new value is used by the very next call of any accessor, because none of them
            // caches its string, and assigning null brings back the thread-culture behavior. For
            // example, after setting fr-FR a lookup tries fr-FR, then fr, then the neutral
            // resources, whatever the thread's own UI culture is.
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Each property reads its entry afresh on every call and returns it unformatted. The key
        /// string must match the resource entry name exactly. GetString returns null rather than
        /// throwing when neither the chosen culture nor any of its fallbacks defines the key, so
        /// callers can receive null here.
        /// </summary>
        public static string AddingStringsToResourceProgress {
            get {
                return ResourceManager.GetString("AddingStringsToResourceProgress", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key is separate from AddingStringsToResourceProgress above despite the close name;
        /// each property reads only its own entry, and a missing one yields null independently of
        /// the other.
        /// </summary>
        public static string AddingStringToResourceFileProgress {
            get {
                return ResourceManager.GetString("AddingStringToResourceFileProgress", resourceCulture);
            }
        }
        
        /// <summary>
        /// No Format counterpart exists for this key, so callers get the text exactly as stored and
        /// any braces in it are left uninterpreted by this class.
        /// </summary>
        public static string AddStringsToResxFileCommandName {
            get {
                return ResourceManager.GetString("AddStringsToResxFileCommandName", resourceCulture);
            }
        }
        
        public static string ApplyingCodeChangesProgress {
            get {
                return ResourceManager.GetString("ApplyingCodeChangesProgress", resourceCulture);
            }
        }
        
        /// <summary>
        /// AttributeNotAppliedFormat reads this same key and fills two arguments. Renaming the key
        /// string in one place but not the other would make the two read different entries.
        /// </summary>
        public static string AttributeNotApplied {
            get {
                return ResourceManager.GetString("AttributeNotApplied", resourceCulture);
            }
        }
        
        /// <summary>
        /// Read through this property the template comes back unfilled;
        /// CannotCreatePropertyForResourceFormat passes one argument to string.Format for it.
        /// </summary>
        public static string CannotCreatePropertyForResource {
            get {
                return ResourceManager.GetString("CannotCreatePropertyForResource", resourceCulture);
            }
        }
        
        public static string CannotPerformRename {
            get {
                return ResourceManager.GetString("CannotPerformRename", resourceCulture);
            }
        }
        
        /// <summary>
        /// This entry and CannotResolveResourceDescription are looked up independently, so a
        /// culture can translate one without the other, and each falls back to the neutral text on
        /// its own.
        /// </summary>
        public static string CannotResolveResource {
            get {
                return ResourceManager.GetString("CannotResolveResource", resourceCulture);
            }
        }
        
        public static string CannotResolveResourceDescription {
            get {
                return ResourceManager.GetString("CannotResolveResourceDescription", resourceCulture);
            }
        }
        
        public static string CantFindResourceManager {
            get {
                return ResourceManager.GetString("CantFindResourceManager", resourceCulture);
            }
        }
        
        public static string ChangeResourceEntry {
            get {
                return ResourceManager.GetString("ChangeResourceEntry", resourceCulture);
            }
        }
        
        /// <summary>
        /// The raw template; CodeAccessorUsedFormat fills it with two arguments under
        /// resourceCulture.
        /// </summary>
        public static string CodeAccessorUsed {
            get {
                return ResourceManager.GetString("CodeAccessorUsed", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key and CommitingAllDocumentsProgress below are distinct entries. The spelling of
        /// each key string has to match the resource file as written for the lookup to succeed.
        /// </summary>
        public static string CommitingAllDocumentsCommand {
            get {
                return ResourceManager.GetString("CommitingAllDocumentsCommand", resourceCulture);
            }
        }
        
        public static string CommitingAllDocumentsProgress {
            get {
                return ResourceManager.GetString("CommitingAllDocumentsProgress", resourceCulture);
            }
        }
        
        /// <summary>
        /// ConnectionToProgressFormat is the one-argument filling method for this key; this
        /// property alone leaves the placeholders in place.
        /// </summary>
        public static string ConnectionToProgress {
            get {
                return ResourceManager.GetString("ConnectionToProgress", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key and ConvertToVerbatimString are separate from the RegularString and
        /// VerbatimString entries further down; all four are read independently.
        /// </summary>
        public static string ConvertToRegularString {
            get {
                return ResourceManager.GetString("ConvertToRegularString", resourceCulture);
            }
        }
        
        public static string ConvertToVerbatimString {
            get {
                return ResourceManager.GetString("ConvertToVerbatimString", resourceCulture);
            }
        }
        
        public static string CopyToDefaultCulture {
            get {
                return ResourceManager.GetString("CopyToDefaultCulture", resourceCulture);
            }
        }
        
        public static string CouldNotBeMadeWriteable {
            get {
                return ResourceManager.GetString("CouldNotBeMadeWriteable", resourceCulture);
            }
        }
        
        public static string CouldNotPerformDueToInternalReasons {
            get {
                return ResourceManager.GetString("CouldNotPerformDueToInternalReasons", resourceCulture);
            }
        }
        
        public static string CreateStringLiteral {
            get {
                return ResourceManager.GetString("CreateStringLiteral", resourceCulture);
            }
        }
        
        public static string CreatingRequestProgress {
            get {
                return ResourceManager.GetString("CreatingRequestProgress", resourceCulture);
            }
        }
        
        public static string CulturePropertySummaryComments {
            get {
                return ResourceManager.GetString("CulturePropertySummaryComments", resourceCulture);
            }
        }
        
        public static string DuplicateResourceName {
            get {
                return ResourceManager.GetString("DuplicateResourceName", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key is spelled exactly as the property, DuplicateResourceNameDescruption, and
        /// lookups compare names literally, so the resource file entry must carry that same
        /// spelling.
        /// </summary>
        public static string DuplicateResourceNameDescruption {
            get {
                return ResourceManager.GetString("DuplicateResourceNameDescruption", resourceCulture);
            }
        }
        
        /// <summary>
        /// This pair orders its words as Value then Description or Name, unlike the
        /// DuplicateResourceName pair above. Each key is matched literally, so the resource file
        /// names must follow these exact forms.
        /// </summary>
        public static string DuplicateResourceValueDescription {
            get {
                return ResourceManager.GetString("DuplicateResourceValueDescription", resourceCulture);
            }
        }
        
        public static string DuplicateResourceValueName {
            get {
                return ResourceManager.GetString("DuplicateResourceValueName", resourceCulture);
            }
        }
        
        public static string EnsuringWritableFilesProgress {
            get {
                return ResourceManager.GetString("EnsuringWritableFilesProgress", resourceCulture);
            }
        }
        
        public static string ErrorSendData {
            get {
                return ResourceManager.GetString("ErrorSendData", resourceCulture);
            }
        }
        
        public static string ErrorWhileExecuteCustomTool {
            get {
                return ResourceManager.GetString("ErrorWhileExecuteCustomTool", resourceCulture);
            }
        }
        
        public static string EvaluationIsExpired {
            get {
                return ResourceManager.GetString("EvaluationIsExpired", resourceCulture);
            }
        }
        
        /// <summary>
        /// EvaluationLeftDaysFormat fills this template with one argument, using resourceCulture to
        /// format a numeric value.
        /// </summary>
        public static string EvaluationLeftDays {
            get {
                return ResourceManager.GetString("EvaluationLeftDays", resourceCulture);
            }
        }
        
        /// <summary>
        /// The three-argument FormatMethodCommentFormat reads this same key.
        /// </summary>
        public static string FormatMethodComment {
            get {
                return ResourceManager.GetString("FormatMethodComment", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key string keeps the spelling GetingTypedAccessForStringsProgress; an entry spelled
        /// any other way would not be found and this would return null.
        /// </summary>
        public static string GetingTypedAccessForStringsProgress {
            get {
                return ResourceManager.GetString("GetingTypedAccessForStringsProgress", resourceCulture);
            }
        }
        
        public static string GettingResponseFromProgress {
            get {
                return ResourceManager.GetString("GettingResponseFromProgress", resourceCulture);
            }
        }
        
        /// <summary>
        /// Its filling method, IdentifierIsNotValidFormat, takes one argument.
        /// </summary>
        public static string IdentifierIsNotValid {
            get {
                return ResourceManager.GetString("IdentifierIsNotValid", resourceCulture);
            }
        }
        
        public static string IdentifierUsedByCodeWrapper {
            get {
                return ResourceManager.GetString("IdentifierUsedByCodeWrapper", resourceCulture);
            }
        }
        
        public static string InTheProject {
            get {
                return ResourceManager.GetString("InTheProject", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key, IntroduceConstantField and IntroduceConstantVariable are three separate
        /// entries, none with a Format method.
        /// </summary>
        public static string IntroduceConstant {
            get {
                return ResourceManager.GetString("IntroduceConstant", resourceCulture);
            }
        }
        
        public static string IntroduceConstantField {
            get {
                return ResourceManager.GetString("IntroduceConstantField", resourceCulture);
            }
        }
        
        public static string IntroduceConstantVariable {
            get {
                return ResourceManager.GetString("IntroduceConstantVariable", resourceCulture);
            }
        }
        
        public static string InvalidLicenseKey {
            get {
                return ResourceManager.GetString("InvalidLicenseKey", resourceCulture);
            }
        }
        
        public static string InvalidResourceName {
            get {
                return ResourceManager.GetString("InvalidResourceName", resourceCulture);
            }
        }
        
        public static string InvalidResourceUsageDescription {
            get {
                return ResourceManager.GetString("InvalidResourceUsageDescription", resourceCulture);
            }
        }
        
        public static string InvalidResourceUsageName {
            get {
                return ResourceManager.GetString("InvalidResourceUsageName", resourceCulture);
            }
        }
        
        public static string InvalidResourceValue {
            get {
                return ResourceManager.GetString("InvalidResourceValue", resourceCulture);
            }
        }
        
        public static string InvalidResourceValueDescription {
            get {
                return ResourceManager.GetString("InvalidResourceValueDescription", resourceCulture);
            }
        }
        
        public static string InvalidResourceValueMismatchFormatArgs {
            get {
                return ResourceManager.GetString("InvalidResourceValueMismatchFormatArgs", resourceCulture);
            }
        }
        
        public static string InvalidResourceValueName {
            get {
                return ResourceManager.GetString("InvalidResourceValueName", resourceCulture);
            }
        }
        
        /// <summary>
        /// This entry has no Format method, while the similarly named IsNotNullOrInvalidType below
        /// has a two-argument one.
        /// </summary>
        public static string IsNotNullOrEmpty {
            get {
                return ResourceManager.GetString("IsNotNullOrEmpty", resourceCulture);
            }
        }
        
        public static string IsNotNullOrInvalidType {
            get {
                return ResourceManager.GetString("IsNotNullOrInvalidType", resourceCulture);
            }
        }
        
        /// <summary>
        /// LicensedFormat fills this template with two arguments.
        /// </summary>
        public static string Licensed {
            get {
                return ResourceManager.GetString("Licensed", resourceCulture);
            }
        }
        
        public static string LocalizableString {
            get {
                return ResourceManager.GetString("LocalizableString", resourceCulture);
            }
        }
        
        public static string LocalizableStringDescription {
            get {
                return ResourceManager.GetString("LocalizableStringDescription", resourceCulture);
            }
        }
        
        public static string Longest {
            get {
                return ResourceManager.GetString("Longest", resourceCulture);
            }
        }
        
        public static string MakeAccessMoreSafety {
            get {
                return ResourceManager.GetString("MakeAccessMoreSafety", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key and MarkAsNonLocalizable each have their own one-argument Format method.
        /// </summary>
        public static string MarkAsLocalizable {
            get {
                return ResourceManager.GetString("MarkAsLocalizable", resourceCulture);
            }
        }
        
        public static string MarkAsNonLocalizable {
            get {
                return ResourceManager.GetString("MarkAsNonLocalizable", resourceCulture);
            }
        }
        
        public static string MoveAllStringsToResource {
            get {
                return ResourceManager.GetString("MoveAllStringsToResource", resourceCulture);
            }
        }
        
        public static string MoveStringToResource {
            get {
                return ResourceManager.GetString("MoveStringToResource", resourceCulture);
            }
        }
        
        public static string MoveStringToResourceCaption {
            get {
                return ResourceManager.GetString("MoveStringToResourceCaption", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key and NameUsedByOther each pair with a one-argument Format method of the same
        /// base name.
        /// </summary>
        public static string NameIsInvalid {
            get {
                return ResourceManager.GetString("NameIsInvalid", resourceCulture);
            }
        }
        
        public static string NameUsedByOther {
            get {
                return ResourceManager.GetString("NameUsedByOther", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key keeps the spelling NewVesrionReleased, and its Format method carries that
        /// spelling in its name too; changing either alone would break the match with the resource
        /// entry.
        /// </summary>
        public static string NewVesrionReleased {
            get {
                return ResourceManager.GetString("NewVesrionReleased", resourceCulture);
            }
        }
        
        public static string OptimizeUsingsCommand {
            get {
                return ResourceManager.GetString("OptimizeUsingsCommand", resourceCulture);
            }
        }
        
        /// <summary>
        /// Unlike OptimizingUsingsProgress below, this key has a one-argument Format method.
        /// </summary>
        public static string OptimizingUsingDirectivesInProgress {
            get {
                return ResourceManager.GetString("OptimizingUsingDirectivesInProgress", resourceCulture);
            }
        }
        
        public static string OptimizingUsingsProgress {
            get {
                return ResourceManager.GetString("OptimizingUsingsProgress", resourceCulture);
            }
        }
        
        /// <summary>
        /// ParamCommentStatementFormat fills this template with one argument.
        /// </summary>
        public static string ParamCommentStatement {
            get {
                return ResourceManager.GetString("ParamCommentStatement", resourceCulture);
            }
        }
        
        public static string ProcessingFileProgress {
            get {
                return ResourceManager.GetString("ProcessingFileProgress", resourceCulture);
            }
        }
        
        public static string ProcessingResponseDataProgress {
            get {
                return ResourceManager.GetString("ProcessingResponseDataProgress", resourceCulture);
            }
        }
        
        /// <summary>
        /// Read here the text comes back unfilled; ProductNameFormat supplies two arguments for it.
        /// </summary>
        public static string ProductName {
            get {
                return ResourceManager.GetString("ProductName", resourceCulture);
            }
        }
        
        public static string RegularString {
            get {
                return ResourceManager.GetString("RegularString", resourceCulture);
            }
        }
        
        public static string RemoveResourceEntry {
            get {
                return ResourceManager.GetString("RemoveResourceEntry", resourceCulture);
            }
        }
        
        public static string RenameResourceCaption {
            get {
                return ResourceManager.GetString("RenameResourceCaption", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key itself ends in Format, so the method that fills it is named
        /// RenameResourceDescriptionFormatFormat; this property still returns the text with
        /// placeholders unfilled.
        /// </summary>
        public static string RenameResourceDescriptionFormat {
            get {
                return ResourceManager.GetString("RenameResourceDescriptionFormat", resourceCulture);
            }
        }
        
        public static string RenameResourceTitle {
            get {
                return ResourceManager.GetString("RenameResourceTitle", resourceCulture);
            }
        }
        
        public static string RenamingCodeProgress {
            get {
                return ResourceManager.GetString("RenamingCodeProgress", resourceCulture);
            }
        }
        
        public static string RenamingResourceProgress {
            get {
                return ResourceManager.GetString("RenamingResourceProgress", resourceCulture);
            }
        }
        
        public static string ReplaceBy {
            get {
                return ResourceManager.GetString("ReplaceBy", resourceCulture);
            }
        }
        
        public static string ReplaceSameStringsProgress {
            get {
                return ResourceManager.GetString("ReplaceSameStringsProgress", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key has a one-argument Format method, while ResourceManagerPropertySummaryComments
        /// just below has none.
        /// </summary>
        public static string ResourceAccessorsPropertySummaryComments {
            get {
                return ResourceManager.GetString("ResourceAccessorsPropertySummaryComments", resourceCulture);
            }
        }
        
        public static string ResourceManagerPropertySummaryComments {
            get {
                return ResourceManager.GetString("ResourceManagerPropertySummaryComments", resourceCulture);
            }
        }
        
        public static string ResourceNotDeclaredDescription {
            get {
                return ResourceManager.GetString("ResourceNotDeclaredDescription", resourceCulture);
            }
        }
        
        public static string ResourceNotDeclaredMessage {
            get {
                return ResourceManager.GetString("ResourceNotDeclaredMessage", resourceCulture);
            }
        }
        
        public static string ResourceNotDeclaredName {
            get {
                return ResourceManager.GetString("ResourceNotDeclaredName", resourceCulture);
            }
        }
        
        public static string ResourceNotTranslatedDescription {
            get {
                return ResourceManager.GetString("ResourceNotTranslatedDescription", resourceCulture);
            }
        }
        
        public static string ResourceNotTranslatedName {
            get {
                return ResourceManager.GetString("ResourceNotTranslatedName", resourceCulture);
            }
        }
        
        /// <summary>
        /// ResourceNotTranslatedToSpecificCultureFormat fills this with one argument.
        /// </summary>
        public static string ResourceNotTranslatedToSpecificCulture {
            get {
                return ResourceManager.GetString("ResourceNotTranslatedToSpecificCulture", resourceCulture);
            }
        }
        
        public static string ResourceSameValue {
            get {
                return ResourceManager.GetString("ResourceSameValue", resourceCulture);
            }
        }
        
        public static string ResourceWrapperSummaryComments {
            get {
                return ResourceManager.GetString("ResourceWrapperSummaryComments", resourceCulture);
            }
        }
        
        public static string ResXFileIsInvalid {
            get {
                return ResourceManager.GetString("ResXFileIsInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        /// ReturnValueCommentFormat fills this template with four arguments.
        /// </summary>
        public static string ReturnValueComment {
            get {
                return ResourceManager.GetString("ReturnValueComment", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key string is spelled RuningCustomToolProgress and must match the resource entry
        /// letter for letter.
        /// </summary>
        public static string RuningCustomToolProgress {
            get {
                return ResourceManager.GetString("RuningCustomToolProgress", resourceCulture);
            }
        }
        
        public static string ScanningFileProgress {
            get {
                return ResourceManager.GetString("ScanningFileProgress", resourceCulture);
            }
        }
        
        public static string SearchingReferencesProgress {
            get {
                return ResourceManager.GetString("SearchingReferencesProgress", resourceCulture);
            }
        }
        
        public static string SearchingStringLiteralsProgress {
            get {
                return ResourceManager.GetString("SearchingStringLiteralsProgress", resourceCulture);
            }
        }
        
        public static string SendingRequestToProgress {
            get {
                return ResourceManager.GetString("SendingRequestToProgress", resourceCulture);
            }
        }
        
        public static string Shortest {
            get {
                return ResourceManager.GetString("Shortest", resourceCulture);
            }
        }
        
        public static string Smart {
            get {
                return ResourceManager.GetString("Smart", resourceCulture);
            }
        }
        
        public static string StringLiteralConverterUnescapeLiteral {
            get {
                return ResourceManager.GetString("StringLiteralConverterUnescapeLiteral", resourceCulture);
            }
        }
        
        public static string StringLiteralRefactoringChanges {
            get {
                return ResourceManager.GetString("StringLiteralRefactoringChanges", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key uses this exact casing. ResourceManager lookups are case-sensitive unless
        /// IgnoreCase is set, which this class never does, so Stringliterals and StringLiterals
        /// would be different entries.
        /// </summary>
        public static string Stringliterals {
            get {
                return ResourceManager.GetString("Stringliterals", resourceCulture);
            }
        }
        
        public static string StringNameConflictsWith {
            get {
                return ResourceManager.GetString("StringNameConflictsWith", resourceCulture);
            }
        }
        
        public static string SupportedResourceNotFound {
            get {
                return ResourceManager.GetString("SupportedResourceNotFound", resourceCulture);
            }
        }
        
        public static string SynchronizingWithChanges {
            get {
                return ResourceManager.GetString("SynchronizingWithChanges", resourceCulture);
            }
        }
        
        public static string TheNewNameIsSameAsOriginal {
            get {
                return ResourceManager.GetString("TheNewNameIsSameAsOriginal", resourceCulture);
            }
        }
        
        public static string TranslateIntoLanguage {
            get {
                return ResourceManager.GetString("TranslateIntoLanguage", resourceCulture);
            }
        }
        
        public static string TranslateResourceEntry {
            get {
                return ResourceManager.GetString("TranslateResourceEntry", resourceCulture);
            }
        }
        
        public static string UnescapeCharLiteral {
            get {
                return ResourceManager.GetString("UnescapeCharLiteral", resourceCulture);
            }
        }
        
        public static string UnescapeLiteral {
            get {
                return ResourceManager.GetString("UnescapeLiteral", resourceCulture);
            }
        }
        
        public static string UnescapeStringLiteral {
            get {
                return ResourceManager.GetString("UnescapeStringLiteral", resourceCulture);
            }
        }
        
        /// <summary>
        /// Only this key of the three UnrecognizedEscapeSequence entries has a Format method; the
        /// Exception and U variants below are returned as stored.
        /// </summary>
        public static string UnrecognizedEscapeSequence {
            get {
                return ResourceManager.GetString("UnrecognizedEscapeSequence", resourceCulture);
            }
        }
        
        public static string UnrecognizedEscapeSequenceException {
            get {
                return ResourceManager.GetString("UnrecognizedEscapeSequenceException", resourceCulture);
            }
        }
        
        public static string UnrecognizedEscapeSequenceU {
            get {
                return ResourceManager.GetString("UnrecognizedEscapeSequenceU", resourceCulture);
            }
        }
        
        public static string UseEnvironmentNewLine {
            get {
                return ResourceManager.GetString("UseEnvironmentNewLine", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key and UseResourceInsteadOfString, which differ by one letter, are two separate
        /// entries behind two separate properties; each reads only its own.
        /// </summary>
        public static string UseResourceIinsteadOfString {
            get {
                return ResourceManager.GetString("UseResourceIinsteadOfString", resourceCulture);
            }
        }
        
        public static string UseResourceIinsteadOfStringDescription {
            get {
                return ResourceManager.GetString("UseResourceIinsteadOfStringDescription", resourceCulture);
            }
        }
        
        public static string UseResourceInsteadOfString {
            get {
                return ResourceManager.GetString("UseResourceInsteadOfString", resourceCulture);
            }
        }
        
        public static string UserTemplate {
            get {
                return ResourceManager.GetString("UserTemplate", resourceCulture);
            }
        }
        
        public static string UseSafeResourceAccessor {
            get {
                return ResourceManager.GetString("UseSafeResourceAccessor", resourceCulture);
            }
        }
        
        public static string UseSafeResourceAccessorDescription {
            get {
                return ResourceManager.GetString("UseSafeResourceAccessorDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// UseStringEmptyFormat fills this template with one argument.
        /// </summary>
        public static string UseStringEmpty {
            get {
                return ResourceManager.GetString("UseStringEmpty", resourceCulture);
            }
        }
        
        public static string ValueMustBeSet {
            get {
                return ResourceManager.GetString("ValueMustBeSet", resourceCulture);
            }
        }
        
        public static string VerbatimString {
            get {
                return ResourceManager.GetString("VerbatimString", resourceCulture);
            }
        }
        
        public static string VersionIsUpToDate {
            get {
                return ResourceManager.GetString("VersionIsUpToDate", resourceCulture);
            }
        }
        
        /// <summary>
        /// WebSiteLocalResourceAccessorFormat fills this template with two arguments.
        /// </summary>
        public static string WebSiteLocalResourceAccessor {
            get {
                return ResourceManager.GetString("WebSiteLocalResourceAccessor", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each Format method looks up the same key as its property and passes the result to
        /// string.Format with resourceCulture as provider. If the key is missing, GetString yields
        /// null and string.Format throws ArgumentNullException. A placeholder index beyond the
        /// arguments given, such as {2} here with only arg0 and arg1, throws FormatException, while
        /// unused arguments are ignored. For example, a template "{0} on {1}" with "X" and "Y"
        /// gives "X on Y".
        /// </summary>
        public static string AttributeNotAppliedFormat(object arg0, object arg1) {
            return string.Format(resourceCulture, ResourceManager.GetString("AttributeNotApplied", resourceCulture), arg0, arg1);
        }
        
        /// <summary>
        /// A null arg0 does not throw: string.Format renders a null argument as an empty string.
        /// </summary>
        public static string CannotCreatePropertyForResourceFormat(object arg0) {
            return string.Format(resourceCulture, ResourceManager.GetString("CannotCreatePropertyForResource", resourceCulture), arg0);
        }
        
        public static string CantFindResourceManagerFormat(object arg0) {
            return string.Format(resourceCulture, ResourceManager.GetString("CantFindResourceManager", resourceCulture), arg0);
        }
        
        public static string CodeAccessorUsedFormat(object arg0, object arg1) {
            return string.Format(resourceCulture, ResourceManager.GetString("CodeAccessorUsed", resourceCulture), arg0, arg1);
        }
        
        public static string ConnectionToProgressFormat(object arg0) {
            return string.Format(resourceCulture, ResourceManager.GetString("ConnectionToProgress", resourceCulture), arg0);
        }
        
        /// <summary>
        /// With Culture set to de-DE, an argument of 1.5 appears as 1,5 because the provider is
        /// resourceCulture. With Culture left null, the thread's CurrentCulture decides the number
        /// format, even though the template itself was chosen by CurrentUICulture.
        /// </summary>
        public static string EvaluationLeftDaysFormat(object arg0) {
            return string.Format(resourceCulture, ResourceManager.GetString("EvaluationLeftDays", resourceCulture), arg0);
        }
        
        /// <summary>
        /// Placeholders {0} through {2} may appear in any order or more than once in the template;
        /// each is replaced by the argument with that index.
        /// </summary>
        public static string FormatMethodCommentFormat(object arg0, object arg1, object arg2) {
            return string.Format(resourceCulture, ResourceManager.GetString("FormatMethodComment", resourceCulture), arg0, arg1, arg2);
        }
        
        public static string GettingResponseFromProgressFormat(object arg0) {
            return string.Format(resourceCulture, ResourceManager.GetString("GettingResponseFromProgress", resourceCulture), arg0);
        }
        
        public static string IdentifierIsNotValidFormat(object arg0) {
            return string.Format(resourceCulture, ResourceManager.GetString("IdentifierIsNotValid", resourceCulture), arg0);
        }
        
        public static string InTheProjectFormat(object arg0) {
            return string.Format(resourceCulture, ResourceManager.GetString("InTheProject", resourceCulture), arg0);
        }
        
        public static string InvalidResourceNameFormat(object arg0) {
            return string.Format(resourceCulture, ResourceManager.GetString("InvalidResourceName", resourceCulture), arg0);
        }
        
        public static string InvalidResourceUsageDescriptionFormat(object arg0, object arg1) {
            return string.Format(resourceCulture, ResourceManager.GetString("InvalidResourceUsageDescription", resourceCulture), arg0, arg1);
        }
        
        public static string IsNotNullOrInvalidTypeFormat(object arg0, object arg1) {
            return string.Format(resourceCulture, ResourceManager.GetString("IsNotNullOrInvalidType", resourceCulture), arg0, arg1);
        }
        
        /// <summary>
        /// An argument that implements IFormattable, such as a DateTime, is formatted for
        /// resourceCulture, so the same call can produce different text after Culture changes.
        /// </summary>
        public static string LicensedFormat(object arg0, object arg1) {
            return string.Format(resourceCulture, ResourceManager.GetString("Licensed", resourceCulture), arg0, arg1);
        }
        
        public static string MarkAsLocalizableFormat(object arg0) {
            return string.Format(resourceCulture, ResourceManager.GetString("MarkAsLocalizable", resourceCulture), arg0);
        }
        
        public static string MarkAsNonLocalizableFormat(object arg0) {
            return string.Format(resourceCulture, ResourceManager.GetString("MarkAsNonLocalizable", resourceCulture), arg0);
        }
        
        public static string NameIsInvalidFormat(object arg0) {
            return string.Format(resourceCulture, ResourceManager.GetString("NameIsInvalid", resourceCulture), arg0);
        }
        
        public static string NameUsedByOtherFormat(object arg0) {
            return string.Format(resourceCulture, ResourceManager.GetString("NameUsedByOther", resourceCulture), arg0);
        }
        
        /// <summary>
        /// The method name repeats the key's spelling; the key string inside is what must match the
        /// resource entry.
        /// </summary>
        public static string NewVesrionReleasedFormat(object arg0, object arg1) {
            return string.Format(resourceCulture, ResourceManager.GetString("NewVesrionReleased", resourceCulture), arg0, arg1);
        }
        
        public static string OptimizingUsingDirectivesInProgressFormat(object arg0) {
            return string.Format(resourceCulture, ResourceManager.GetString("OptimizingUsingDirectivesInProgress", resourceCulture), arg0);
        }
        
        public static string ParamCommentStatementFormat(object arg0) {
            return string.Format(resourceCulture, ResourceManager.GetString("ParamCommentStatement", resourceCulture), arg0);
        }
        
        public static string ProcessingFileProgressFormat(object arg0) {
            return string.Format(resourceCulture, ResourceManager.GetString("ProcessingFileProgress", resourceCulture), arg0);
        }
        
        public static string ProductNameFormat(object arg0, object arg1) {
            return string.Format(resourceCulture, ResourceManager.GetString("ProductName", resourceCulture), arg0, arg1);
        }
        
        /// <summary>
        /// Reads the key RenameResourceDescriptionFormat, the single Format suffix belonging to the
        /// key and the second one added by this method's naming.
        /// </summary>
        public static string RenameResourceDescriptionFormatFormat(object arg0) {
            return string.Format(resourceCulture, ResourceManager.GetString("RenameResourceDescriptionFormat", resourceCulture), arg0);
        }
        
        public static string ReplaceByFormat(object arg0) {
            return string.Format(resourceCulture, ResourceManager.GetString("ReplaceBy", resourceCulture), arg0);
        }
        
        public static string ResourceAccessorsPropertySummaryCommentsFormat(object arg0) {
            return string.Format(resourceCulture, ResourceManager.GetString("ResourceAccessorsPropertySummaryComments", resourceCulture), arg0);
        }
        
        public static string ResourceNotTranslatedToSpecificCultureFormat(object arg0) {
            return string.Format(resourceCulture, ResourceManager.GetString("ResourceNotTranslatedToSpecificCulture", resourceCulture), arg0);
        }
        
        public static string ResourceWrapperSummaryCommentsFormat(object arg0) {
            return string.Format(resourceCulture, ResourceManager.GetString("ResourceWrapperSummaryComments", resourceCulture), arg0);
        }
        
        /// <summary>
        /// The only method here taking four arguments. A template using {0} to {3} is filled by
        /// index, and a {4} in it would raise FormatException.
        /// </summary>
        public static string ReturnValueCommentFormat(object arg0, object arg1, object arg2, object arg3) {
            return string.Format(resourceCulture, ResourceManager.GetString("ReturnValueComment", resourceCulture), arg0, arg1, arg2, arg3);
        }
        
        public static string ScanningFileProgressFormat(object arg0) {
            return string.Format(resourceCulture, ResourceManager.GetString("ScanningFileProgress", resourceCulture), arg0);
        }
        
        public static string SendingRequestToProgressFormat(object arg0) {
            return string.Format(resourceCulture, ResourceManager.GetString("SendingRequestToProgress", resourceCulture), arg0);
        }
        
        public static string StringNameConflictsWithFormat(object arg0) {
            return string.Format(resourceCulture, ResourceManager.GetString("StringNameConflictsWith", resourceCulture), arg0);
        }
        
        public static string SupportedResourceNotFoundFormat(object arg0) {
            return string.Format(resourceCulture, ResourceManager.GetString("SupportedResourceNotFound", resourceCulture), arg0);
        }
        
        public static string TranslateIntoLanguageFormat(object arg0) {
            return string.Format(resourceCulture, ResourceManager.GetString("TranslateIntoLanguage", resourceCulture), arg0);
        }
        
        /// <summary>
        /// Reads only the UnrecognizedEscapeSequence key; the Exception and U entries have no
        /// filling method in this class.
        /// </summary>
        public static string UnrecognizedEscapeSequenceFormat(object arg0) {
            return string.Format(resourceCulture, ResourceManager.GetString("UnrecognizedEscapeSequence", resourceCulture), arg0);
        }
        
        public static string UseStringEmptyFormat(object arg0) {
            return string.Format(resourceCulture, ResourceManager.GetString("UseStringEmpty", resourceCulture), arg0);
        }
        
        /// <summary>
        /// Like every Format method here, this keeps neither the template nor the result, so each
        /// call repeats both the lookup and the formatting under the culture current at that
        /// moment.
        /// </summary>
        public static string WebSiteLocalResourceAccessorFormat(object arg0, object arg1) {
            return string.Format(resourceCulture, ResourceManager.GetString("WebSiteLocalResourceAccessor", resourceCulture), arg0, arg1);
        }
    }
}
