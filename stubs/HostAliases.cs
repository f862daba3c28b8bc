// Stand-in for the host's API: the plug-in names some host types under two namespaces (host versions 3 to 5).
// Compiled into each plug-in project, these aliases point the second name at the one stand-in type.
global using IProgressIndicator = JetBrains.Application.Progress.IProgressIndicator;
global using SubProgressIndicator = JetBrains.Application.Progress.SubProgressIndicator;
global using NullProgressIndicator = JetBrains.Application.Progress.NullProgressIndicator;
global using ProcessCancelledException = JetBrains.Application.Progress.ProcessCancelledException;
global using TaskWithProgress = JetBrains.Application.Progress.TaskWithProgress;
global using ReadLockCookie = JetBrains.Application.ReadLockCookie;
global using WriteLockCookie = JetBrains.Application.WriteLockCookie;
global using GlobalSettingsTable = JetBrains.Application.GlobalSettingsTable;
global using IShellComponent = JetBrains.ComponentModel.IShellComponent;
global using DocumentRange = JetBrains.DocumentModel.DocumentRange;
global using IDocument = JetBrains.ReSharper.Editor.IDocument;
global using DocumentBase = JetBrains.DocumentModel.Impl.DocumentBase;
global using ITextControl = JetBrains.TextControl.ITextControl;
global using TextControlScrollType = JetBrains.TextControl.TextControlScrollType;
global using ILockedRange = JetBrains.TextControl.ILockedRange;
global using IBulbItem = JetBrains.ReSharper.Feature.Services.Bulbs.IBulbItem;
global using ContextActionAttribute = JetBrains.ReSharper.Daemon.ContextActionAttribute;
global using ILiteralExpression = JetBrains.ReSharper.Psi.Tree.ILiteralExpression;
global using XmlUtil = JetBrains.Util.XmlUtil;
global using IOccurence = JetBrains.ReSharper.Features.Common.Occurences.IOccurence;
global using TextualOccurence = JetBrains.ReSharper.Features.Common.Occurences.TextualOccurence;
global using NotNullAttribute = SydeLor.Annotations.NotNullAttribute;
global using CanBeNullAttribute = SydeLor.Annotations.CanBeNullAttribute;
