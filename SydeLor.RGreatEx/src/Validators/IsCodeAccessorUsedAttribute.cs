/*
 * Validates a resource key typed into a text control against the selected resource file and the
 * string being moved. BuildValidator keeps the host as the file selector and builds a predicate
 * validator whose test and message both come from this attribute. A key fails when the code
 * provider rejects it, or when an existing key maps to the same verified name but holds a
 * different string. Each failure replaces the shown message with one that describes it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JetBrains.CommonControls.Validation;
using JetBrains.Shell;
using JetBrains.UI.RichText;
using JetBrains.Util;
using SydeLor.RGreatEx.Common;
using SydeLor.RGreatEx.Components;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.i18n;
using SR = SydeLor.RGreatEx.Resources.SR;
using SydeLor.RGreatEx.UI.Refactoring.MoveStringToResource;
using SydeLor.RGreatEx.Utils;

namespace SydeLor.RGreatEx.Validators
{
	public class IsCodeAccessorUsedAttribute : ValidationAttribute
	{
		private IResourceFileSelector resourceFileSelector;
		PredicateValidator validator_;
		/// <summary>
		/// Starts as the attribute's message and is overwritten by the most recent failure, which
		/// GetMessage returns to the validator.
		/// </summary>
		RichText message_;

		public IsCodeAccessorUsedAttribute(String message, ValidatorSeverity severity) : base(message, severity)
		{
			message_ = Message;
		}

		public override IValidator BuildValidator(Control control, object host)
		{
			Assertion.IsNotNull(control, "control");
			Assertion.IsNotNull<IResourceFileSelector>(host, "host");

			resourceFileSelector = (IResourceFileSelector)host;

			validator_ = new PredicateValidator(control, Severity, GetMessage, Predicate);

			return validator_;
		}

		private bool Predicate()
		{
			return IsValid(validator_.Control.Text);
		}

		private RichText GetMessage()
		{
			return message_;
		}

		private bool IsValid(string resourceKey)
		{
			// An empty key fails before any lookup, and the message is left unchanged.
			if (String.IsNullOrEmpty(resourceKey))
				return false;
			using (ReadLockCookie.Create())
			{
				ResourceFile resourceFile = resourceFileSelector.SelectedResourceFile;
				// With no selected file or no current string, the key is accepted.
				if (resourceFile != null)
				{
					Dictionary<string, string> literalsAfterRefactoring = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
					ResourceManager resourceManager = ResourceManager.GetInstance(resourceFile.ProjectFile.GetProject());
					ResourceCodeProvider codeProvider = resourceManager.GetCodeProvider(resourceFile);
					string newResourceKey = codeProvider.VerifyResourceName(resourceKey);
					string currentStringValue = resourceFileSelector.CurrentStringValue;
					if (currentStringValue != null)
					{
						if (newResourceKey == null)
						{
							message_ = SR.IdentifierUsedByCodeWrapper;
							return false;
						}
						literalsAfterRefactoring.Add(newResourceKey, currentStringValue);
						// Each existing key is verified the same way; when it maps to the same
						// name, ignoring case, as the new key but its string differs, validation
						// fails and names that key. For example, new key "Title" for "Hello"
						// against an existing key mapping to "Title" whose string is "Hi" fails,
						// while "Hello" passes.
						foreach (string key in new List<string>(resourceFile.AllKeys.Keys))
						{
							string newKey = codeProvider.VerifyResourceName(key);
							if (newKey != null)
							{
								string value;
								resourceFile.StringByKey.TryGetValue(key, out value);
								if (literalsAfterRefactoring.ContainsKey(newKey))
								{
									if (!Utils.StringUtil.Equals(literalsAfterRefactoring[newKey], value))
									{
										message_ = SR.StringNameConflictsWithFormat(key);
										return false;
									}
								}
								else
									literalsAfterRefactoring.Add(newKey, value);
							}
						}
					}
				}
				return true;
			}
		}
	}
}
