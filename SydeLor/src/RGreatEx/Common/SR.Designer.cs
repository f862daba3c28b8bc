namespace SydeLor.RGreatEx.Common {
    using System;
    
    
    /// <summary>
    ///   Класс ресурсов со строгой типизацией.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("SydeLor.RGreatEx.Resources.ResxGenerator", "1.0.5.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public sealed class SR {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private SR() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SydeLor.RGreatEx.Common.SR", typeof(SR).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Writing Strings to ResourceFile ....
        /// </summary>
        public static string AddingStringsToResourceFileProgress {
            get {
                return ResourceManager.GetString("AddingStringsToResourceFileProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Adding Strings to Resource-Files ....
        /// </summary>
        public static string AddingStringsToResourceProgress {
            get {
                return ResourceManager.GetString("AddingStringsToResourceProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Adding String {0} to ResourceFile ....
        /// </summary>
        public static string AddingStringToResourceFileProgress {
            get {
                return ResourceManager.GetString("AddingStringToResourceFileProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Add Strings to Resx File.
        /// </summary>
        public static string AddStringsToResxFileCommandName {
            get {
                return ResourceManager.GetString("AddStringsToResxFileCommandName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Applying Code Changes ....
        /// </summary>
        public static string ApplyingCodeChangesProgress {
            get {
                return ResourceManager.GetString("ApplyingCodeChangesProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Can not create properties for resource.
        /// </summary>
        public static string CannotCreatePropertyForResource {
            get {
                return ResourceManager.GetString("CannotCreatePropertyForResource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Can not perform rename.
        /// </summary>
        public static string CannotPerformRename {
            get {
                return ResourceManager.GetString("CannotPerformRename", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cannot resolve the resource field for string literal.
        /// </summary>
        public static string CannotResolveResource {
            get {
                return ResourceManager.GetString("CannotResolveResource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Can not resolve the resource field for {0} string literal in the current entry.
        /// </summary>
        public static string CannotResolveResourceDescription {
            get {
                return ResourceManager.GetString("CannotResolveResourceDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cannot find ResourceManager for {0}.
        /// </summary>
        public static string CantFindResourceManager {
            get {
                return ResourceManager.GetString("CantFindResourceManager", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Code accessors used:
        ///{0}
        ///Public resource wrapper used:
        ///{1}.
        /// </summary>
        public static string CodeAccessorUsed {
            get {
                return ResourceManager.GetString("CodeAccessorUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Saving All Documents.
        /// </summary>
        public static string CommitingAllDocumentsCommand {
            get {
                return ResourceManager.GetString("CommitingAllDocumentsCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Saving All Documents ....
        /// </summary>
        public static string CommitingAllDocumentsProgress {
            get {
                return ResourceManager.GetString("CommitingAllDocumentsProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Convert to regular string ....
        /// </summary>
        public static string ConvertToRegularString {
            get {
                return ResourceManager.GetString("ConvertToRegularString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Convert to verbatim string ....
        /// </summary>
        public static string ConvertToVerbatimString {
            get {
                return ResourceManager.GetString("ConvertToVerbatimString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Couldn&apos;t be made writeable. Try to check-out or change file attributes..
        /// </summary>
        public static string CouldNotBeMadeWriteable {
            get {
                return ResourceManager.GetString("CouldNotBeMadeWriteable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Could not perform due to internal reasons. Code change gesture contains inconsistency in it&apos;s transaction.
        /// </summary>
        public static string CouldNotPerformDueToInternalReasons {
            get {
                return ResourceManager.GetString("CouldNotPerformDueToInternalReasons", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create new string literal ....
        /// </summary>
        public static string CreateStringLiteral {
            get {
                return ResourceManager.GetString("CreateStringLiteral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Gets the culture.
        /// </summary>
        public static string CulturePropertySummaryComments {
            get {
                return ResourceManager.GetString("CulturePropertySummaryComments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ensuring all project files are under source control....
        /// </summary>
        public static string EnsuringWritableFilesProgress {
            get {
                return ResourceManager.GetString("EnsuringWritableFilesProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Error occurred while executing custom tool....
        /// </summary>
        public static string ErrorWhileExecuteCustomTool {
            get {
                return ResourceManager.GetString("ErrorWhileExecuteCustomTool", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Formats the message value by using the format in format({0}) with the {1} and {2}..
        /// </summary>
        public static string FormatMethodComment {
            get {
                return ResourceManager.GetString("FormatMethodComment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Getting typed access for string literals ....
        /// </summary>
        public static string GetingTypedAccessForStringsProgress {
            get {
                return ResourceManager.GetString("GetingTypedAccessForStringsProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Identifier &apos;{0}&apos; is not valid..
        /// </summary>
        public static string IdentifierIsNotValid {
            get {
                return ResourceManager.GetString("IdentifierIsNotValid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Identifier used by another code wrapper.
        /// </summary>
        public static string IdentifierUsedByCodeWrapper {
            get {
                return ResourceManager.GetString("IdentifierUsedByCodeWrapper", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на  in the project {0}..
        /// </summary>
        public static string InTheProject {
            get {
                return ResourceManager.GetString("InTheProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Introduce constant ....
        /// </summary>
        public static string IntroduceConstant {
            get {
                return ResourceManager.GetString("IntroduceConstant", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Introduce constant field ....
        /// </summary>
        public static string IntroduceConstantField {
            get {
                return ResourceManager.GetString("IntroduceConstantField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Introduce constant variable ....
        /// </summary>
        public static string IntroduceConstantVariable {
            get {
                return ResourceManager.GetString("IntroduceConstantVariable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Invalid key.
        /// </summary>
        public static string InvalidLicenseKey {
            get {
                return ResourceManager.GetString("InvalidLicenseKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Name &apos;{0}&apos; is invalid identifier..
        /// </summary>
        public static string InvalidResourceName {
            get {
                return ResourceManager.GetString("InvalidResourceName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на is not available in the light version!.
        /// </summary>
        public static string IsNotAvailableInTheLightVersion {
            get {
                return ResourceManager.GetString("IsNotAvailableInTheLightVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cannot be null or empty. {0}.
        /// </summary>
        public static string IsNotNullOrEmpty {
            get {
                return ResourceManager.GetString("IsNotNullOrEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Expected &quot;{1}&quot;, but the actual type was &quot;{0}&quot;..
        /// </summary>
        public static string IsNotNullOrInvalidType {
            get {
                return ResourceManager.GetString("IsNotNullOrInvalidType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Licensed to {0}.
        /// </summary>
        public static string Licensed {
            get {
                return ResourceManager.GetString("Licensed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Longest.
        /// </summary>
        public static string Longest {
            get {
                return ResourceManager.GetString("Longest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Mark as &apos;{0}&apos;.
        /// </summary>
        public static string MarkAsLocalizable {
            get {
                return ResourceManager.GetString("MarkAsLocalizable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Mark as &apos;{0}&apos;.
        /// </summary>
        public static string MarkAsNonLocalizable {
            get {
                return ResourceManager.GetString("MarkAsNonLocalizable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Move all strings to resource ....
        /// </summary>
        public static string MoveAllStringsToResource {
            get {
                return ResourceManager.GetString("MoveAllStringsToResource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Move string to resource ....
        /// </summary>
        public static string MoveStringToResource {
            get {
                return ResourceManager.GetString("MoveStringToResource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Move string to resource.
        /// </summary>
        public static string MoveStringToResourceCaption {
            get {
                return ResourceManager.GetString("MoveStringToResourceCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Name &apos;{0}&apos; is invalid identifier..
        /// </summary>
        public static string NameIsInvalid {
            get {
                return ResourceManager.GetString("NameIsInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Name &apos;{0}&apos; is already exists, choose another name..
        /// </summary>
        public static string NameUsedByOther {
            get {
                return ResourceManager.GetString("NameUsedByOther", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You are using the version {0}, but version {1} has been released. Please download the new version from the homepage to apply improvements and bugfixes. Would you like to visit now?.
        /// </summary>
        public static string NewVesrionReleased {
            get {
                return ResourceManager.GetString("NewVesrionReleased", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Optimize &quot;using...&quot; directives.
        /// </summary>
        public static string OptimizeUsingsCommand {
            get {
                return ResourceManager.GetString("OptimizeUsingsCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Optimizing using directives in {0}.
        /// </summary>
        public static string OptimizingUsingDirectivesInProgress {
            get {
                return ResourceManager.GetString("OptimizingUsingDirectivesInProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Optimizing using directives ....
        /// </summary>
        public static string OptimizingUsingsProgress {
            get {
                return ResourceManager.GetString("OptimizingUsingsProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Param is used to replace the first index in the format string..
        /// </summary>
        public static string ParamCommentStatement {
            get {
                return ResourceManager.GetString("ParamCommentStatement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Processing file {0}.
        /// </summary>
        public static string ProcessingFileProgress {
            get {
                return ResourceManager.GetString("ProcessingFileProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на {0} {1}.
        /// </summary>
        public static string ProductName {
            get {
                return ResourceManager.GetString("ProductName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на {0}/{1} {2}.
        /// </summary>
        public static string ProgressIndicatorCurrentItemText {
            get {
                return ResourceManager.GetString("ProgressIndicatorCurrentItemText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Regular string.
        /// </summary>
        public static string RegularString {
            get {
                return ResourceManager.GetString("RegularString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Rename resource entry name.
        /// </summary>
        public static string RenameResourceCaption {
            get {
                return ResourceManager.GetString("RenameResourceCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This will not only rename the resource key of the current resource member, but also of all other resource members sharing the same resource key (= referring to same resource entry). If you only want to rename the key of the current resource member please use the &apos;{0}&apos; command instead..
        /// </summary>
        public static string RenameResourceDescriptionFormat {
            get {
                return ResourceManager.GetString("RenameResourceDescriptionFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Rename Resource Entry.
        /// </summary>
        public static string RenameResourceTitle {
            get {
                return ResourceManager.GetString("RenameResourceTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Renaming code references ....
        /// </summary>
        public static string RenamingCodeProgress {
            get {
                return ResourceManager.GetString("RenamingCodeProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Renaming code references ....
        /// </summary>
        public static string RenamingResourceKeyProgress {
            get {
                return ResourceManager.GetString("RenamingResourceKeyProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Replace by &apos;{0}&apos;....
        /// </summary>
        public static string ReplaceBy {
            get {
                return ResourceManager.GetString("ReplaceBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Replace the same strings ....
        /// </summary>
        public static string ReplaceSameStringsProgress {
            get {
                return ResourceManager.GetString("ReplaceSameStringsProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Gets the a strongly typed resource accessors.
        /// </summary>
        public static string ResourceAccessorsPropertySummaryComments {
            get {
                return ResourceManager.GetString("ResourceAccessorsPropertySummaryComments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Returns the cached ResourceManager instance used by this class..
        /// </summary>
        public static string ResourceManagerPropertySummaryComments {
            get {
                return ResourceManager.GetString("ResourceManagerPropertySummaryComments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на A strongly-typed resource class for resource in &apos;{0}&apos;..
        /// </summary>
        public static string ResourceWrapperSummaryComments {
            get {
                return ResourceManager.GetString("ResourceWrapperSummaryComments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ResX-file is invalid. Please use {0} tool to fix ResX-file..
        /// </summary>
        public static string ResXFileIsInvalid {
            get {
                return ResourceManager.GetString("ResXFileIsInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Return {0} which formats the message value by using the format in format({1}) by the inheritor class {2} with the {3}..
        /// </summary>
        public static string ReturnValueComment {
            get {
                return ResourceManager.GetString("ReturnValueComment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Running custom tool ....
        /// </summary>
        public static string RuningCustomToolProgress {
            get {
                return ResourceManager.GetString("RuningCustomToolProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Processing file: {0}.
        /// </summary>
        public static string ScanningFileProgress {
            get {
                return ResourceManager.GetString("ScanningFileProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Searching references ....
        /// </summary>
        public static string SearchingReferencesProgress {
            get {
                return ResourceManager.GetString("SearchingReferencesProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Searching inside string literals ....
        /// </summary>
        public static string SearchingStringLiteralsProgress {
            get {
                return ResourceManager.GetString("SearchingStringLiteralsProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Shortest.
        /// </summary>
        public static string Shortest {
            get {
                return ResourceManager.GetString("Shortest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Smart.
        /// </summary>
        public static string Smart {
            get {
                return ResourceManager.GetString("Smart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на String {0} could be moved to resource.
        /// </summary>
        public static string StringCouldBeMoveToResource {
            get {
                return ResourceManager.GetString("StringCouldBeMoveToResource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unescape string literal.
        /// </summary>
        public static string StringLiteralConverterUnescapeLiteral {
            get {
                return ResourceManager.GetString("StringLiteralConverterUnescapeLiteral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на String {0} could be moved to resource locale.
        /// </summary>
        public static string StringLiteralCouldMovedToResource {
            get {
                return ResourceManager.GetString("StringLiteralCouldMovedToResource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на String &apos;{0}&apos; could be moved to resource {1} at {2}.
        /// </summary>
        public static string StringLiteralCouldMovedToResourceDescription {
            get {
                return ResourceManager.GetString("StringLiteralCouldMovedToResourceDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на String literal refactoring changes {0}.
        /// </summary>
        public static string StringLiteralRefactoringChanges {
            get {
                return ResourceManager.GetString("StringLiteralRefactoringChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Strings.
        /// </summary>
        public static string Stringliterals {
            get {
                return ResourceManager.GetString("Stringliterals", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на String name conflicts with {0}..
        /// </summary>
        public static string StringNameConflictsWith {
            get {
                return ResourceManager.GetString("StringNameConflictsWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Supported resource file for {0} not found....
        /// </summary>
        public static string SupportedResourceNotFound {
            get {
                return ResourceManager.GetString("SupportedResourceNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Synchronizing with changes in the Code ....
        /// </summary>
        public static string SynchronizingWithChanges {
            get {
                return ResourceManager.GetString("SynchronizingWithChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Current name is the same as original.
        /// </summary>
        public static string TheNewNameIsSameAsOriginal {
            get {
                return ResourceManager.GetString("TheNewNameIsSameAsOriginal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на to Resource.
        /// </summary>
        public static string ToResource {
            get {
                return ResourceManager.GetString("ToResource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unescape char literal {0}....
        /// </summary>
        public static string UnescapeCharLiteral {
            get {
                return ResourceManager.GetString("UnescapeCharLiteral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unescape string literal ....
        /// </summary>
        public static string UnescapeLiteral {
            get {
                return ResourceManager.GetString("UnescapeLiteral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unescape string literal {0}....
        /// </summary>
        public static string UnescapeStringLiteral {
            get {
                return ResourceManager.GetString("UnescapeStringLiteral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unrecognized escape sequence {0}..
        /// </summary>
        public static string UnrecognizedEscapeSequence {
            get {
                return ResourceManager.GetString("UnrecognizedEscapeSequence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unrecognized escape sequence..
        /// </summary>
        public static string UnrecognizedEscapeSequenceException {
            get {
                return ResourceManager.GetString("UnrecognizedEscapeSequenceException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unrecognized unicode escape sequence \\u{0}..
        /// </summary>
        public static string UnrecognizedEscapeSequenceU {
            get {
                return ResourceManager.GetString("UnrecognizedEscapeSequenceU", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Use Environment.NewLine.
        /// </summary>
        public static string UseEnvironmentNewLine {
            get {
                return ResourceManager.GetString("UseEnvironmentNewLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Use more safety resource accessor.
        /// </summary>
        public static string UseMoreSafetyResourceAccessor {
            get {
                return ResourceManager.GetString("UseMoreSafetyResourceAccessor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Standard resource accessors may not refer directly to current resource member. They will use already compiled types. There may be a difference between what you see and what you get by execution for current expression.
        /// </summary>
        public static string UseMoreSafetyResourceAccessorDescription {
            get {
                return ResourceManager.GetString("UseMoreSafetyResourceAccessorDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Use resource accessor instead of string literal ....
        /// </summary>
        public static string UseResourceIinsteadOfString {
            get {
                return ResourceManager.GetString("UseResourceIinsteadOfString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Resource accessor will be used for this string literal..
        /// </summary>
        public static string UseResourceIinsteadOfStringDescription {
            get {
                return ResourceManager.GetString("UseResourceIinsteadOfStringDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Use resource instead of string....
        /// </summary>
        public static string UseResourceInsteadOfString {
            get {
                return ResourceManager.GetString("UseResourceInsteadOfString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на User template.
        /// </summary>
        public static string UserTemplate {
            get {
                return ResourceManager.GetString("UserTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Use String.Empty instead of {0}.
        /// </summary>
        public static string UseStringEmpty {
            get {
                return ResourceManager.GetString("UseStringEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Verbatim string.
        /// </summary>
        public static string VerbatimString {
            get {
                return ResourceManager.GetString("VerbatimString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This version is up to date..
        /// </summary>
        public static string VersionIsUpToDate {
            get {
                return ResourceManager.GetString("VersionIsUpToDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на {0} ({1}).
        /// </summary>
        public static string WebSiteLocalResourceAccessor {
            get {
                return ResourceManager.GetString("WebSiteLocalResourceAccessor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Can not create properties for resource &apos;{0}&apos;..
        /// </summary>
        public static string CannotCreatePropertyForResourceFormat(object arg0) {
            string resourceFormat = ResourceManager.GetString("CannotCreatePropertyForResource", resourceCulture);
            return string.Format(resourceCulture, resourceFormat, arg0);
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cannot find ResourceManager for {0}..
        /// </summary>
        public static string CantFindResourceManagerFormat(object arg0) {
            string resourceFormat = ResourceManager.GetString("CantFindResourceManager", resourceCulture);
            return string.Format(resourceCulture, resourceFormat, arg0);
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Code accessors used:
        ///{0}
        ///Public resource wrapper used:
        ///{1}..
        /// </summary>
        public static string CodeAccessorUsedFormat(object arg0, object arg1) {
            string resourceFormat = ResourceManager.GetString("CodeAccessorUsed", resourceCulture);
            return string.Format(resourceCulture, resourceFormat, arg0, arg1);
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Formats the message value by using the format in format({0}) with the {1} and {2}..
        /// </summary>
        public static string FormatMethodCommentFormat(object arg0, object arg1, object arg2) {
            string resourceFormat = ResourceManager.GetString("FormatMethodComment", resourceCulture);
            return string.Format(resourceCulture, resourceFormat, arg0, arg1, arg2);
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Identifier &apos;{0}&apos; is not valid..
        /// </summary>
        public static string IdentifierIsNotValidFormat(object arg0) {
            string resourceFormat = ResourceManager.GetString("IdentifierIsNotValid", resourceCulture);
            return string.Format(resourceCulture, resourceFormat, arg0);
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на  in the project {0}..
        /// </summary>
        public static string InTheProjectFormat(object arg0) {
            string resourceFormat = ResourceManager.GetString("InTheProject", resourceCulture);
            return string.Format(resourceCulture, resourceFormat, arg0);
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Name &apos;{0}&apos; is invalid identifier..
        /// </summary>
        public static string InvalidResourceNameFormat(object arg0) {
            string resourceFormat = ResourceManager.GetString("InvalidResourceName", resourceCulture);
            return string.Format(resourceCulture, resourceFormat, arg0);
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Expected &quot;{1}&quot;, but the actual type was &quot;{0}&quot;..
        /// </summary>
        public static string IsNotNullOrInvalidTypeFormat(object arg0, object arg1) {
            string resourceFormat = ResourceManager.GetString("IsNotNullOrInvalidType", resourceCulture);
            return string.Format(resourceCulture, resourceFormat, arg0, arg1);
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Licensed to {0}..
        /// </summary>
        public static string LicensedFormat(object arg0) {
            string resourceFormat = ResourceManager.GetString("Licensed", resourceCulture);
            return string.Format(resourceCulture, resourceFormat, arg0);
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Mark as &apos;{0}&apos;..
        /// </summary>
        public static string MarkAsLocalizableFormat(object arg0) {
            string resourceFormat = ResourceManager.GetString("MarkAsLocalizable", resourceCulture);
            return string.Format(resourceCulture, resourceFormat, arg0);
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Mark as &apos;{0}&apos;..
        /// </summary>
        public static string MarkAsNonLocalizableFormat(object arg0) {
            string resourceFormat = ResourceManager.GetString("MarkAsNonLocalizable", resourceCulture);
            return string.Format(resourceCulture, resourceFormat, arg0);
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Name &apos;{0}&apos; is invalid identifier..
        /// </summary>
        public static string NameIsInvalidFormat(object arg0) {
            string resourceFormat = ResourceManager.GetString("NameIsInvalid", resourceCulture);
            return string.Format(resourceCulture, resourceFormat, arg0);
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Name &apos;{0}&apos; is already exists, choose another name..
        /// </summary>
        public static string NameUsedByOtherFormat(object arg0) {
            string resourceFormat = ResourceManager.GetString("NameUsedByOther", resourceCulture);
            return string.Format(resourceCulture, resourceFormat, arg0);
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You are using the version {0}, but version {1} has been released. Please download the new version from the homepage to apply improvements and bugfixes. Would you like to visit now?.
        /// </summary>
        public static string NewVesrionReleasedFormat(object arg0, object arg1) {
            string resourceFormat = ResourceManager.GetString("NewVesrionReleased", resourceCulture);
            return string.Format(resourceCulture, resourceFormat, arg0, arg1);
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Optimizing using directives in {0}..
        /// </summary>
        public static string OptimizingUsingDirectivesInProgressFormat(object arg0) {
            string resourceFormat = ResourceManager.GetString("OptimizingUsingDirectivesInProgress", resourceCulture);
            return string.Format(resourceCulture, resourceFormat, arg0);
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Param is used to replace the &apos;{0}&apos; in the format string..
        /// </summary>
        public static string ParamCommentStatementFormat(object arg0) {
            string resourceFormat = ResourceManager.GetString("ParamCommentStatement", resourceCulture);
            return string.Format(resourceCulture, resourceFormat, arg0);
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Processing file {0}.
        /// </summary>
        public static string ProcessingFileProgressFormat(object arg0) {
            string resourceFormat = ResourceManager.GetString("ProcessingFileProgress", resourceCulture);
            return string.Format(resourceCulture, resourceFormat, arg0);
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на {0} {1}..
        /// </summary>
        public static string ProductNameFormat(object arg0, object arg1) {
            string resourceFormat = ResourceManager.GetString("ProductName", resourceCulture);
            return string.Format(resourceCulture, resourceFormat, arg0, arg1);
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This will not only rename the resource key of the current resource member, but also of all other resource members sharing the same resource key (= referring to same resource entry). If you only want to rename the key of the current resource member please use the &apos;{0}&apos; command instead..
        /// </summary>
        public static string RenameResourceDescriptionFormatFormat(object arg0) {
            string resourceFormat = ResourceManager.GetString("RenameResourceDescriptionFormat", resourceCulture);
            return string.Format(resourceCulture, resourceFormat, arg0);
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Replace by &apos;{0}&apos;....
        /// </summary>
        public static string ReplaceByFormat(object arg0) {
            string resourceFormat = ResourceManager.GetString("ReplaceBy", resourceCulture);
            return string.Format(resourceCulture, resourceFormat, arg0);
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Gets the a strongly typed resource accessors for &apos;{0}&apos;..
        /// </summary>
        public static string ResourceAccessorsPropertySummaryCommentsFormat(object arg0) {
            string resourceFormat = ResourceManager.GetString("ResourceAccessorsPropertySummaryComments", resourceCulture);
            return string.Format(resourceCulture, resourceFormat, arg0);
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на A strongly-typed resource class for resource in &apos;{0}&apos;..
        /// </summary>
        public static string ResourceWrapperSummaryCommentsFormat(object arg0) {
            string resourceFormat = ResourceManager.GetString("ResourceWrapperSummaryComments", resourceCulture);
            return string.Format(resourceCulture, resourceFormat, arg0);
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Return {0} which formats the message value by using the format in format({1}) by the inheritor class {2} with the {3}..
        /// </summary>
        public static string ReturnValueCommentFormat(object arg0, object arg1, object arg2, object arg3) {
            string resourceFormat = ResourceManager.GetString("ReturnValueComment", resourceCulture);
            return string.Format(resourceCulture, resourceFormat, arg0, arg1, arg2, arg3);
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Processing file: {0}.
        /// </summary>
        public static string ScanningFileProgressFormat(object arg0) {
            string resourceFormat = ResourceManager.GetString("ScanningFileProgress", resourceCulture);
            return string.Format(resourceCulture, resourceFormat, arg0);
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на String name conflicts with {0}..
        /// </summary>
        public static string StringNameConflictsWithFormat(object arg0) {
            string resourceFormat = ResourceManager.GetString("StringNameConflictsWith", resourceCulture);
            return string.Format(resourceCulture, resourceFormat, arg0);
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Supported resource file for {0} not found..
        /// </summary>
        public static string SupportedResourceNotFoundFormat(object arg0) {
            string resourceFormat = ResourceManager.GetString("SupportedResourceNotFound", resourceCulture);
            return string.Format(resourceCulture, resourceFormat, arg0);
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unrecognized escape sequence &apos;\\{0}&apos;..
        /// </summary>
        public static string UnrecognizedEscapeSequenceFormat(object arg0) {
            string resourceFormat = ResourceManager.GetString("UnrecognizedEscapeSequence", resourceCulture);
            return string.Format(resourceCulture, resourceFormat, arg0);
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Use String.Empty instead of {0}..
        /// </summary>
        public static string UseStringEmptyFormat(object arg0) {
            string resourceFormat = ResourceManager.GetString("UseStringEmpty", resourceCulture);
            return string.Format(resourceCulture, resourceFormat, arg0);
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на {0} ({1}).
        /// </summary>
        public static string WebSiteLocalResourceAccessorFormat(object arg0, object arg1) {
            string resourceFormat = ResourceManager.GetString("WebSiteLocalResourceAccessor", resourceCulture);
            return string.Format(resourceCulture, resourceFormat, arg0, arg1);
        }
    }
}
