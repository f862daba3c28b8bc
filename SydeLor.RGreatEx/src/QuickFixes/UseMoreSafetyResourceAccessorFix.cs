/*
 * Quick fix for a UseMoreSafetyResourceAccessor warning that hands the flagged resource access to
 * a resource code provider for rewriting through a resource accessor. The fix is offered only
 * while the warning's arguments owner is valid and its resource file is present and valid. On
 * execution it takes the write lock, makes the document writable, then walks every resource
 * provider of the project's resource manager and each of its code providers. A code provider that
 * reports it can make the expression safer and returns at least one accessor receives the
 * expression and those accessors through UseResourceAccessor.
 */
using System;
using System.Collections;
using JetBrains.Application;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.TextControl;
using JetBrains.Util;
using SydeLor.RGreatEx.Components;
using SydeLor.RGreatEx.i18n;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.Stages.Highlightings;

namespace SydeLor.RGreatEx.QuickFixes;

internal class UseMoreSafetyResourceAccessorFix : FixBase
{
	private readonly UseMoreSafetyResourceAccessor warning;

	public UseMoreSafetyResourceAccessorFix(UseMoreSafetyResourceAccessor warning)
	{
		if (warning == null)
			throw new System.ArgumentNullException("warning");
		this.warning = warning;
	}

	protected override bool IsValid
	{
		get
		{
			return Valid(warning.ArgumentsOwner) && warning.ResourceFile != null && warning.ResourceFile.IsValid();
		}
	}

	protected override string GetText()
	{
		return SR.MakeAccessMoreSafety;
	}

	protected override bool IsAvailableEx()
	{
		return IsValid;
	}

	protected override void ExecuteImpl(ISolution solution, ITextControl textControl)
	{
		// The warning's usage is preferred; otherwise the arguments owner is used if it is itself
		// an expression, and with neither nothing is changed.
		IExpression expression = warning.Usage ?? warning.ArgumentsOwner as IExpression;
		if (expression != null)
		{
			using (WriteLockCookie.Create())
			{
				ResourceManager manager = ResourceManager.GetInstance(warning.ArgumentsOwner.GetProject());
				using (var result = textControl.Document.EnsureWritable())
				{
					// When the document cannot be made writable, no provider is consulted and the
					// text stays as it is.
					if (result.EnsureWritableResult != EnsureWritableResult.FAILED)
						foreach (ResourceProvider provider in manager.ResourceProviders)
						{
							foreach (ResourceCodeProvider resourceCodeProvider in provider.CodeProviders)
							{
								if (resourceCodeProvider.CanBeMoreSafely(warning.ResourceFile, warning.ResourceName,
																		 expression))
								{
									var accessors = resourceCodeProvider.GetResourceAccessors(warning.ResourceFile,
										  warning.ResourceName);
									if (accessors.Count > 0)
									{
										resourceCodeProvider.UseResourceAccessor(accessors, expression);
										// This break leaves only the inner loop, so the current
										// provider's remaining code providers are skipped while
										// the outer loop continues with the next provider.
										break;
									}
								}

							}
						}
				}
			}
		}
	}

	/// <summary>
	/// The arguments owner is always reported, and the usage is added only when the warning carries
	/// one.
	/// </summary>
	protected override IEnumerable AffectedElements()
	{
		if (warning.Usage != null)
			return new IElement[]
			{
				warning.ArgumentsOwner,
				warning.Usage
			};
		return new IElement[]
		{
			warning.ArgumentsOwner
		};
	}
}
