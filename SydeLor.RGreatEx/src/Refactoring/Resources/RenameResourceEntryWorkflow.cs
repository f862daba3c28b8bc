/*
 * Renames a resource key as a refactoring workflow whose steps share state through fields.
 * IsAvailableInternal resolves the element under the caret to a resource file, moves to the
 * default-culture file when that file is culture-specific, and records the usage point, code
 * language and key; every later step reads these fields and so depends on it having succeeded
 * first. InitializeInternal checks that each declared-element accessor of the key can be renamed
 * and builds the initial page. PreExecuteInternal reads the new name from that page and renames
 * the key in the default-culture file and each culture-specific file. ExecuteInternal passes the
 * same rename to the provider's RenameResource, and PostExecute commits documents and moves the
 * caret back.
 */
using System.Collections.Generic;
using JetBrains.Application.Progress;
using JetBrains.DocumentModel;
using JetBrains.IDE;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Refactorings.Workflow;
using JetBrains.TextControl;
using JetBrains.Util;
using SydeLor.RGreatEx.i18n;

namespace SydeLor.RGreatEx.Refactoring.Resources;

using System;
using JetBrains.ActionManagement;
using JetBrains.ReSharper.Psi.Services;
using JetBrains.ReSharper.Refactorings.RenameModel;
using SydeLor.RGreatEx.Components;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.Services.PSI;
using SydeLor.RGreatEx.UI.Refactoring.Resource.RenameEntry;
using SydeLor.RGreatEx.Utils;
using MessageBox = JetBrains.Util.MessageBox;

public class RenameResourceEntryWorkflow : RefactoringWorkflowBase
{
	/// <summary>
	/// InitializeInternal and the execute steps dereference this without a null check, relying on
	/// IsAvailableInternal having set it.
	/// </summary>
	private ResourceFile defaultCultureResource;
	private ICollection<IElementPointer<IDeclaredElement>> elementPointers;
	private InitialPage initialPage;
	/// <summary>
	/// Copied from the page in PreExecuteInternal; the rename steps read this field, not the page.
	/// </summary>
	private string newResourceName_;
	private PsiLanguageType psiLanguageType;
	private string resourceKeyToRename;
	private IElement usagePoint;
	private DocumentRange usageRange;

	public override string Title
	{
		get { return SR.RenameResourceCaption; }
	}

	public override IRefactoringPage FirstPendingRefactoringPage
	{
		get { return initialPage; }
	}

	public override bool MightModifyManyDocuments
	{
		get { return true; }
	}

	public override PsiLanguageType InvocationLanguage
	{
		get { return psiLanguageType; }
	}

	public ResourceFile DefaultCultureResource
	{
		get { return defaultCultureResource; }
	}

	public string ResourceKeyToRename
	{
		get { return resourceKeyToRename; }
	}

	protected override bool IsAvailableInternal(IDataContext context)
	{
		// Without a document, a solution and a text control there is no caret element to resolve,
		// so the action is unavailable.
		if (context.CheckAllNotNull(DataConstants.DOCUMENT, DataConstants.SOLUTION, DataConstants.TEXT_CONTROL))
		{
			ISolution solution = context.GetData(DataConstants.SOLUTION);
			IDocument document = context.GetData(DataConstants.DOCUMENT);
			ITextControl textControl = context.GetData(DataConstants.TEXT_CONTROL);

			IFile psiFile = PsiManager.GetInstance(solution).GetPsiFile(document);
            if (psiFile != null) {
                usagePoint = TextControlToPsi.GetElement<IElement>(solution, textControl);
                if (usagePoint != null) {
                    ResourceManager manager = ResourceManager.GetInstance(psiFile.GetProject());
                    defaultCultureResource = manager.FindResourceByUsage(usagePoint);
                    // A usage resolved to a culture-specific file is redirected to its
                    // default-culture file, which is where the key is checked and where the rename
                    // starts.
                    if (DefaultCultureResource != null && DefaultCultureResource.IsCultureSpecific)
                        defaultCultureResource = manager.FindDefaultCultureResource(DefaultCultureResource);

                    if (DefaultCultureResource != null)
                    {
                        ResourceProvider provider = manager.GetResourceProvider(DefaultCultureResource);
                        if (provider.IsSupported(DefaultCultureResource.ProjectFile))
                        {
                            psiLanguageType = provider.GetCodeLanguageType(DefaultCultureResource);
                            if (psiLanguageType != PsiLanguageType.UNKNOWN)
                            {
                                resourceKeyToRename = provider.GetResourceKey(usagePoint);
                                // Available only when the provider yields a key for the usage,
                                // allows renaming there and the default-culture file contains that
                                // key; an unknown code language or unsupported project file has
                                // already returned false.
                                return ResourceKeyToRename != null && provider.CanRename(usagePoint) && DefaultCultureResource.AllKeys.ContainsKey(ResourceKeyToRename);
                            }
                        }
                    }
                }
            }
        }
		return false;
	}

	protected override bool InitializeInternal(IDataContext context, IInitializationContext initializationContext)
	{
		ResourceManager manager = ResourceManager.GetInstance(DefaultCultureResource.ProjectFile.GetProject());
		ResourceProvider provider = manager.GetResourceProvider(DefaultCultureResource);
		IList<ResourceAccessor> resourceAccessors = provider.GetResourceAccessors(DefaultCultureResource, ResourceKeyToRename);

		// Capacity matches the accessor count, but only accessors that are declared elements get a
		// pointer; any other accessor is skipped.
		elementPointers = new List<IElementPointer<IDeclaredElement>>(resourceAccessors.Count);
		foreach (ResourceAccessor accessor in resourceAccessors)
		{
			IDeclaredElement element = accessor.Accessor as IDeclaredElement;
			if (element != null)
			{
				RenameAvailabilityCheckResult result = RenameAvailabilityChecker.CheckDeclaredElement(element);
				// A single accessor that cannot be renamed aborts initialization with a message,
				// so no page is built and the workflow does not continue.
				if (result != RenameAvailabilityCheckResult.CanBeRenamed || ResourceKeyToRename == null)
				{
					MessageBox.ShowInfo(RenameAvailabilityChecker.GetMessage(result), SR.CannotPerformRename);
					return false;
				}
				elementPointers.Add(PsiManager.CreateElementPointer(element));
			}
		}
		PsiService service = PsiService.GetInstance(usagePoint);
		initialPage = new InitialPage(ResourceKeyToRename, elementPointers, service.GetReference(usagePoint), this);
		return true;
	}

	protected override bool PreExecuteInternal(TaskExecutorCreator creator)
	{
		newResourceName_ = initialPage.NewResourceName;
		usageRange = PsiUtil.GetRange(usagePoint);
		return creator.Invoke().ExecuteTask(SR.RenamingResourceProgress,
			TaskCancelable.Yes,
			PreExecute);
	}

	private void PreExecute(IProgressIndicator pi)
	{
		try
		{
			pi.TaskName = SR.RenameResourceCaption;
			// Two units: one for the sub-indicator holding the renames, one for the commit in the
			// finally block.
			pi.Start(2);
			using (var spi = new SubProgressIndicator(pi, 1.0))
			{
				// The default-culture rename advances one of these two steps; the culture-specific
				// renames together share the other through spi2.
				spi.Start(2);
				spi.CurrentItemText = SR.RenamingResourceProgress;

				ResourceManager manager = ResourceManager.GetInstance(DefaultCultureResource.ProjectFile.GetProject());
				ResourceProvider provider = manager.GetResourceProvider(DefaultCultureResource);

				provider.RenameResourceKey(DefaultCultureResource, ResourceKeyToRename, newResourceName_);
				spi.Advance(1);

				using (var spi2 = new SubProgressIndicator(spi, 1.0))
				{
					// With no culture-specific files, spi2 starts at zero and the loop does
					// nothing.
					var cultureResources = manager.FindCultureSpecificResources(DefaultCultureResource);
					spi2.Start(cultureResources.Count);

					foreach (ResourceFile cultureResource in cultureResources)
					{
						provider.RenameResourceKey(cultureResource, ResourceKeyToRename,newResourceName_);
						spi2.Advance(1);
					}
				}
			}
		}
		finally
		{
			// Documents are committed even when a rename throws or is cancelled, so text changed
			// before the failure is still committed.
			using (var spi = new SubProgressIndicator(pi, 1.0))
			{
				spi.CurrentItemText = SR.CommitingAllDocumentsProgress;
				PsiUtil.CommitAllDocuments();
			}
			pi.Stop();
		}
	}

	protected override void ExecuteInternal(IProgressIndicator pi)
	{
		try
		{
			pi.TaskName = SR.RenameResourceCaption;
			pi.Start(1);

			ResourceManager manager = ResourceManager.GetInstance(DefaultCultureResource.ProjectFile.GetProject());
			ResourceProvider provider = manager.GetResourceProvider(DefaultCultureResource);
			provider.RenameResource(DefaultCultureResource, ResourceKeyToRename, newResourceName_, pi);
		}
		catch (ProcessCancelledException)
		{
			// A cancellation is rethrown as is, so the general handler below does not log it.
			throw;
		}
		catch (Exception ex)
		{
			// Any other failure is passed to LogExceptionSilently and then surfaces to the
			// workflow as a cancellation.
			Logger.LogExceptionSilently(ex);
			throw new ProcessCancelledException();
		}
		finally
		{
			pi.Stop();
		}
	}

	protected override void PostExecuteInternal(TaskExecutorCreator creator)
	{
		// Runs directly on the calling thread with NullProgressIndicator.Instance, so no progress
		// is reported for this step.
		PostExecute(NullProgressIndicator.Instance);
	}

	private void PostExecute(IProgressIndicator pi)
	{
		try
		{
			pi.TaskName = SR.CommitingAllDocumentsProgress;
			pi.Start(1);
			using (var spi = new SubProgressIndicator(pi, 1.0))
			{
				spi.CurrentItemText = SR.CommitingAllDocumentsProgress;
				PsiUtil.CommitAllDocuments();
			}
			
			// The caret goes back to the original usage, or to its range recorded before the
			// rename when the usage node no longer exists after the documents are committed.
			DocumentUtil.GoTo(usagePoint.IsValid() ? PsiUtil.GetRange(usagePoint) : usageRange);

		}
		finally
		{
			pi.Stop();
		}
	}
}
