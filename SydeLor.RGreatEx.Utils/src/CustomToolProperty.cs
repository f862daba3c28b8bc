/*
 * Reads and runs a project item's Visual Studio custom tool, the designer code generator that is
 * attached to a file. Both methods map the project file to its IVsHierarchy and item id through
 * ProjectModelSynchronizer, then ask for VSHPROPID_ExtObject to get the EnvDTE.ProjectItem
 * automation object. GetByProjectFile reads the item's "CustomTool" property. RunCustomTool
 * triggers generation, commits the solution's documents and reloads the generated file from disk.
 * Both methods must be called on the primary thread.
 */
using System;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Editor;
using JetBrains.ReSharper.Editor.Impl;
using JetBrains.Shell;
using JetBrains.Shell.Progress;
using JetBrains.Util;
using JetBrains.VSAddin.ProjectModel;
using Microsoft.VisualStudio.Shell.Interop;
using SydeLor.RGreatEx.Common;

namespace SydeLor.RGreatEx.Utils
{
	public class CustomToolProperty
	{
		private const string NAME = "CustomTool";

		/// <summary>
		/// Returns the name of the custom tool, or an empty string when there is no hierarchy or
		/// automation item, when the property is null, or when reading it fails.
		/// </summary>
		public static string GetByProjectFile(IProjectFile projectFile)
		{
			Shell.Instance.AssertIsPrimaryThread();
			Assertion.IsNotNull(projectFile, "projectFile");

			var solution = projectFile.GetSolution();
			var synchronizer = ProjectModelSynchronizer.GetInstance(solution);

			uint itemId;
			IVsHierarchy hierarchy;
			synchronizer.GetHierarchyAndItemIDByProjectItem(projectFile, out hierarchy, out itemId);

			if (hierarchy != null)
			{
				object projectItemPutativeEnvDTEProjectItem;
				hierarchy.GetProperty(itemId, (int)__VSHPROPID.VSHPROPID_ExtObject, out projectItemPutativeEnvDTEProjectItem);
				var projectItem = projectItemPutativeEnvDTEProjectItem as EnvDTE.ProjectItem;

				if (projectItem != null)
					try
					{
						// Properties.Item throws when the item has no such property. A non-string
						// value fails the cast. Both cases end in the catch and yield an empty
						// string.
						object value = projectItem.Properties.Item(NAME).Value;
						return (string)(value ?? string.Empty);
					}
					catch
					{
						return string.Empty;
					}
			}
			return string.Empty;
		}

		/// <summary>
		/// Runs the generator for projectFile and then brings the generated file's in-memory
		/// document in line with what was written to disk. A ProcessCancelledException is thrown
		/// when a commit fails, when the user declines to make the document writable, or when no
		/// generated file is found in a project that is not C#.
		/// </summary>
		public static void RunCustomTool(IProjectFile projectFile)
		{
			Shell.Instance.AssertIsPrimaryThread();
			Assertion.IsNotNull(projectFile, "projectFile");

			var solution = projectFile.GetSolution();
			try
			{
				var synchronizer = ProjectModelSynchronizer.GetInstance(solution);

				IVsHierarchy hierarchy;
				uint itemId;
				synchronizer.GetHierarchyAndItemIDByProjectItem(projectFile, out hierarchy, out itemId);
				// This early return still passes through the finally block, so documents are
				// committed even when the file has no hierarchy.
				if (hierarchy == null)
					return;

				object value;
				hierarchy.GetProperty(itemId, (int)__VSHPROPID.VSHPROPID_ExtObject, out value);

				var projectItem = value as EnvDTE.ProjectItem;
				if (projectItem != null)
				{
					// Only VSLangProj project items expose RunCustomTool. Other item kinds skip
					// generation but still go through the commit and reload steps below.
					var vsProjectItem = projectItem.Object as VSLangProj.VSProjectItem;
					try
					{
						if (vsProjectItem != null)
						{
							vsProjectItem.RunCustomTool();
						}
					}
					catch (Exception e)
					{
						// The original error is kept as the inner exception. It is logged silently
						// before being rethrown, so callers see the failure and the log keeps it.
						var customToolException = new InvalidOperationException(SR.ErrorWhileExecuteCustomTool, e);
						Logger.LogExceptionSilently(customToolException);
						throw customToolException;
					}
				}

				// Pending PSI changes are committed before the generated file is looked up, so the
				// lookup sees the current project state.
				if (!PsiUtil.CommitAllDocuments(solution))
					throw new ProcessCancelledException();

				var generatedCodeFile = PsiUtil.FindGeneratedCodeFile(projectFile);
				if (generatedCodeFile != null)
				{
					DocumentManager documentManager = DocumentManager.GetInstance(solution);
					IDocument document = documentManager.GetDocument(generatedCodeFile);

					using (var w = document.EnsureWritable())
					{
						if (w.EnsureWritableResult == EnsureWritableResult.InterruptedByUser)
							throw new ProcessCancelledException();

						// A file that is open in an editor keeps its text control contents. Only a
						// closed document is replaced with the freshly generated text read from
						// disk and then saved.
						if (!JetBrains.ReSharper.EditorManager.EditorManager.GetInstance(solution).IsOpenedInTextControl(generatedCodeFile))
						{
							string fileContent = DocumentUtil.ReadTextFromFile(generatedCodeFile.Location);
							PsiUtil.ReplaceDocumentText(document, fileContent);
							documentManager.SaveDocument(document);
						}
					}
				}
				else if (PsiUtil.GetRootProject(projectFile).ProjectKind != ProjectKind.CS_PROJECT_TYPE_GUID)
				{
					// A missing generated file is tolerated only in C# projects. Any other project
					// kind treats it as cancellation.
					throw new ProcessCancelledException();
				}
			}
			finally
			{
				// Runs on every exit path, including the early return and thrown exceptions, so
				// changes are committed whatever happened above.
				if (!PsiUtil.CommitAllDocuments(solution))
					throw new ProcessCancelledException();
			}
		}
	}
}
