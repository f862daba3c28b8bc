/*
 * Offers a VB context action on a string literal that lists resource accessors whose resource
 * value equals the literal. IsAvailable takes the candidate resource files from the cache, and
 * IsAvailableInternal, under a read lock, finds the selected literal and rebuilds the bulb items
 * through FillItems. The action is available only when at least one item was built. Each item, a
 * ReplaceByExpressionInsteadOfString, passes its accessor and code provider back to the action's
 * Execute; ExecuteInternal here only shows a message box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Daemon.ContextActions;
using JetBrains.ReSharper.Daemon.VB.ContextActions.Util;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Psi.VB.Tree;
using JetBrains.ReSharper.TextControl;
using JetBrains.Shell;
using JetBrains.UI.Shell;
using JetBrains.Util;
using SydeLor.RGreatEx.Common;
using SydeLor.RGreatEx.ContextActions;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.i18n;
using SydeLor.RGreatEx.Utils;
using SydeLor.RGreatEx.Components;
using SydeLor.RGreatEx.Utils.Services;

using SR = SydeLor.RGreatEx.Common.SR;

namespace SydeLor.RGreatEx.VB.ContextActions
{
	[ContextAction(Group = "VB", Name = "Use resource instead of string",
		Description = "Replaces string by resource typed accessor.", Priority = 10)]
	internal class UseResourceInsteadOfString : VBContextActionBase
	{
		private ILiteralExpression stringLiteral;
		private HashSet<ResourceFile> resourceFiles_;
		private readonly List<IBulbItem> bulbItems_ = new List<IBulbItem>();

		public UseResourceInsteadOfString(ISolution solution, ITextControl textControl) : base(solution, textControl)
		{
		}

		public override IBulbItem[] Items
		{
			get { return bulbItems_.ToArray(); }
		}

		public override bool IsAvailable(IUserDataHolder cache)
		{
			// Null when the cache holds no resource files, and IsAvailableInternal then reports
			// the action as unavailable.
			resourceFiles_ = cache.GetData(ContextActionsDataBuilder.RESOURCE_FILES);
			return base.IsAvailable(cache);
		}

		protected override bool IsAvailableInternal()
		{
			using (ReadLockCookie.Create())
			{
				if (resourceFiles_ == null)
					return false;
				stringLiteral = Provider.GetSelectedElement<ILiteralExpression>(true, true);
				FillItems();
			}
			return bulbItems_.Count > 0;
		}

		private void FillItems()
		{
			// Items are rebuilt on every check, so leftovers from an earlier caret position are
			// dropped even when no literal is selected.
			bulbItems_.Clear();
			if (stringLiteral != null)
			{
				ResourceManager resourceManager = ResourceManager.GetInstance(Provider.Project);
				StringLiteralService service = StringLiteralService.GetInstance(stringLiteral);

				if (service.IsLocalizebleString(stringLiteral))
				{
					var value = service.GetValueSafety(stringLiteral);
					if (value != null)
					{
						foreach (ResourceFile resourceFile in resourceFiles_)
						{
							ResourceCodeProvider provider = resourceManager.GetCodeProvider(resourceFile);
							// A file counts only if its provider can produce code for this literal
							// and the file holds a key with the same string; for example, a value
							// "OK" stored under one key in each of two such files, each key with
							// one accessor, gives two items.
							if (provider.CanGetCodeForStrings(resourceFile, new IExpression[] {stringLiteral}) && resourceFile.KeysByString.ContainsKey(value))
							{
								foreach (var key in provider.ResourceProvider.FindStringKeys(resourceFile, value))
								{
									foreach (var accessor in provider.GetResourceAccessors(resourceFile, key))
										bulbItems_.Add(new ReplaceByExpressionInsteadOfString(this, accessor.Accessor, provider));
								}
							}
						}
					}
				}
			}
		}

		protected override void ExecuteInternal(params object[] param)
		{
			// Shows an informational message box and changes no code.
			WindowUtil.ShowMessageBox(SR.IsNotAvailableInTheLightVersion, "RGreatEx Light", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}
	}

	internal class ReplaceByExpressionInsteadOfString : IBulbItem
	{
		private readonly JetBrains.ReSharper.Intentions.Legacy.ContextActionBase contextAction_;
		private readonly object typedAccess_;
		private readonly ResourceCodeProvider resourceCodeProvider_;
		private readonly string text_;

		public ReplaceByExpressionInsteadOfString(JetBrains.ReSharper.Intentions.Legacy.ContextActionBase contextAction, object typedAccess, ResourceCodeProvider resourceCodeProvider)
		{
			if (contextAction == null)
				throw new ArgumentNullException("contextAction");
			if (typedAccess == null)
				throw new ArgumentNullException("typedAccess");

			contextAction_ = contextAction;
			typedAccess_ = typedAccess;
			resourceCodeProvider_ = resourceCodeProvider;
			// Declarations are shown by their qualified VB name; any other accessor object is
			// shown through Convert.ToString.
			if (typedAccess is IDeclaration)
				text_ = SR.ReplaceByFormat(DeclaredElementPresenter.Format(
					JetBrains.ReSharper.Psi.VB.VBLanguageService.VBASIC,
					DeclaredElementPresenter.KIND_QUALIFIED_NAME_PRESENTER, ((IDeclaration)typedAccess_).DeclaredElement));
			else
				text_ = SR.ReplaceByFormat(Convert.ToString(typedAccess));
		}

		public void Execute(ISolution solution, ITextControl textControl)
		{
			// Passes the accessor and provider as the parameters, in that order; the provider may
			// be null, as the constructor does not check it.
			contextAction_.Execute(solution, textControl, Text, new[] {typedAccess_, resourceCodeProvider_});
		}

		public string Text
		{
			get { return text_; }
		}
	}
}
