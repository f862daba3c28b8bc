using JetBrains.ActionManagement;
using JetBrains.Application.Progress;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Refactorings.Workflow;
using SydeLor.RGreatEx.i18n;

namespace SydeLor.RGreatEx.Refactoring.Resources;

using System;
using SydeLor.RGreatEx.Components;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.UI.Refactoring.Translate;
using SydeLor.RGreatEx.Utils;

/// <summary>
/// Writes the translation of an entry of one resource file into another (a culture file, or the default culture
/// file for a copy), under the entry's name. The Translate page sets TranslatedValue.
/// </summary>
public class TranslateResourceEntryWorkflow : RefactoringWorkflowBase
{
	private readonly ResourceEntry entry;
	private readonly ResourceFile sourceResource;
	private readonly ResourceFile targetResource;
	private InitialPage initialPage;

	public TranslateResourceEntryWorkflow(ResourceEntry entry, ResourceFile sourceResource, ResourceFile targetResource)
	{
		if (entry == null) throw new ArgumentNullException("entry");
		if (sourceResource == null) throw new ArgumentNullException("sourceResource");
		if (targetResource == null) throw new ArgumentNullException("targetResource");
		this.entry = entry;
		this.sourceResource = sourceResource;
		this.targetResource = targetResource;
		// The page starts from the source value, and the user's text replaces it.
		TranslatedValue = entry.Value;
	}

	public override string Title
	{
		get { return SR.TranslateResourceEntry; }
	}

	public override IRefactoringPage FirstPendingRefactoringPage
	{
		get { return initialPage; }
	}

	public override bool MightModifyManyDocuments
	{
		get { return false; }
	}

	public ResourceEntry Entry
	{
		get { return entry; }
	}

	public ResourceFile SourceResource
	{
		get { return sourceResource; }
	}

	public ResourceFile TargetResource
	{
		get { return targetResource; }
	}

	public string TranslatedValue { get; set; }

	protected override bool IsAvailableInternal(IDataContext context)
	{
		// Only checks that both files are still valid; whether the entry exists in either file is
		// not checked here.
		return SourceResource.IsValid() && TargetResource.IsValid();
	}

	protected override bool InitializeInternal(IDataContext context, IInitializationContext initializationContext)
	{
		initialPage = new InitialPage(this);
		return true;
	}

	protected override void ExecuteInternal(IProgressIndicator pi)
	{
		try
		{
			pi.TaskName = Title;
			pi.Start(1);
			ResourceProvider provider = ResourceManager.GetInstance(TargetResource.ProjectFile.GetProject()).GetResourceProvider(TargetResource);
			// An existing key in the target is overwritten, otherwise a new entry is added; either
			// way the source comment is copied and a null value is written as an empty string.
			if (TargetResource.AllKeys.ContainsKey(Entry.Name))
				provider.ChangeEntry(TargetResource, Entry.Name, TranslatedValue ?? string.Empty, Entry.Comment);
			else
				provider.AddStringToResxFile(TargetResource, Entry.Name, TranslatedValue ?? string.Empty, Entry.Comment);
			// Committed so the PSI reflects the changed file.
			PsiUtil.CommitAllDocuments();
		}
		finally
		{
			pi.Stop();
		}
	}
}
