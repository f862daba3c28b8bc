/*
 * Builds resource-key name suggestions for string expressions and picks one preferred name.
 * Process merges names derived from string values and property names with names made by filling a
 * user template, whose bracketed placeholders take the containing type name, member name, string
 * content and resource file name. GetResult then selects the shortest, the longest or the shortest
 * template name according to the configured kind. The static GetUniqueName and GetSuggestion
 * choose a name neither used in the current batch nor already a key in the resource file, falling
 * back to a generated unique key.
 */
using System.Collections.Generic;
using System.Text;
using JetBrains.ReSharper.Psi;
using JetBrains.Util;

namespace SydeLor.RGreatEx.Resources;

using System;
using JetBrains.ReSharper.Psi.Tree;
using SydeLor.RGreatEx.i18n;
using SydeLor.RGreatEx.Services.PSI;
using SydeLor.RGreatEx.Utils;

public class SmartSuggestionsCreator : SuggestionsCreatorBase
{
	private const string MemberNamePlaceHolder = "[MemberName]";
	private const string ResourceFileNamePlaceHolder = "[ResourceFileName]";
	private const string StringContent2PlaceHolder = "[String_content]";
	private const string StringContentPlaceHolder = "[StringContent]";
	private const string TypeNamePlaceHolder = "[TypeName]";
	/// <summary>
	/// Selects which name GetResult returns as the pick; any kind other than the three handled
	/// falls back to the shortest.
	/// </summary>
	private readonly SuggestionsKind suggestionsKind;

	private readonly string userTemplate_;

	public SmartSuggestionsCreator(string userTemplate, SuggestionsKind suggestionsKind, ResourceProvider provider, ResourceFile resourceFile)
		: base(provider, resourceFile)
	{
		userTemplate_ = userTemplate;
		this.suggestionsKind = suggestionsKind;
	}

	protected override Pair<string, HashSet<string>> Process(ICollection<IExpression> expressions)
	{
		HashSet<string> allSuggestions = GetAllSuggestions(expressions);
		HashSet<string> userSuggestions = GetUserSuggestions(expressions);
		return GetResult(allSuggestions, userSuggestions);
	}

	public override ICollection<string> GetSuggestions(string value)
	{
		// The template is filled without an expression, so type, member and [String_content]
		// placeholders become empty and only the file name and the given value reach it.
		return GetResult(base.GetSuggestions(value), new[]
		{
			GetSuggestionByTemplate(null, value)
		}).Second;
	}

	private Pair<string, HashSet<string>> GetResult(ICollection<string> allSuggestions, ICollection<string> userSuggestions)
	{
		HashSet<string> suggestions = new HashSet<string>(SortByLength(allSuggestions, delegate(string x, string y)
		{
			return x.Length.CompareTo(y.Length);
		}));
		// Template names join the derived names in one set, so a name produced both ways appears
		// once.
		suggestions.UnionWith(userSuggestions);

		if (suggestions.Count > 0)
		{
			switch (suggestionsKind)
			{
				case SuggestionsKind.Shortest:
					return new Pair<string, HashSet<string>>(FindShortest(suggestions), suggestions);
				case SuggestionsKind.Longest:
					return new Pair<string, HashSet<string>>(FindLongest(suggestions), suggestions);
				case SuggestionsKind.UserTemplate:
					// With UserTemplate the pick comes only from the template names, while the
					// returned set still holds every name; FindShortest gives an empty string if
					// there are none.
					return new Pair<string, HashSet<string>>(FindShortest(userSuggestions), suggestions);
			}
			return new Pair<string, HashSet<string>>(FindShortest(suggestions), suggestions);
		}
		// With no names at all the pick is null, unlike the empty string that FindShortest and
		// FindLongest return.
		return new Pair<string, HashSet<string>>(null, new HashSet<string>());
	}

	private HashSet<string> GetUserSuggestions(IEnumerable<IExpression> expressions)
	{
		var result = new HashSet<string>();
		// Only the first expression feeds the string-content candidates; the loop exits after one
		// pass.
		foreach (IExpression expression in expressions)
		{
			result.UnionWith(GetSuggestionsFromString(expression));
			break;
		}

		var templateSuggestions = new HashSet<string>();
		// Each expression yields one template name per content candidate, or one with an empty
		// [StringContent] when there are none; e.g. template "[TypeName][StringContent]" inside
		// type Foo with candidates Hello and Hi gives FooHello and FooHi.
		foreach (IExpression expression in expressions)
		{
			if (result.Count > 0)
			{
				foreach (string content in result)
				{
					templateSuggestions.Add(GetSuggestionByTemplate(expression, content));
				}
			}
			else
			{
				templateSuggestions.Add(GetSuggestionByTemplate(expression, string.Empty));
			}
		}

		return new HashSet<string>(SortByLength(templateSuggestions, delegate(string x, string y)
		{
			return x.Length.CompareTo(y.Length);
		}));
	}

	private HashSet<string> GetAllSuggestions(IEnumerable<IExpression> expressions)
	{
		var result = new HashSet<string>();
		foreach (IExpression expression in expressions)
		{
			if (expression != null)
			{
				// Key suggestions from the string value are added only when a value can be read,
				// while property-name suggestions are added for every non-null expression.
				var value = PsiService.GetInstance(expression).GetValueSafety(expression);
				if (value != null)
					result.UnionWith(Provider.GetResourceKeySuggestions(ResourceFile, value));

				result.UnionWith(GetPropertyNameSuggestions(expression));
			}
		}

		return result;
	}

	private static string FindLongest(ICollection<string> suggestions)
	{
		if (suggestions.Count > 0)
		{
			ICollection<string> sorted = SortByLength(suggestions, delegate(string x, string y)
			{
				// The reversed comparison sorts longest first, so element zero is the longest
				// name.
				return y.Length.CompareTo(x.Length);
			});
			return new List<string>(sorted)[0];
		}
		return string.Empty;
	}

	private static string FindShortest(ICollection<string> suggestions)
	{
		if (suggestions.Count > 0)
		{
			ICollection<string> sorted = SortByLength(suggestions, delegate(string x, string y)
			{
				return x.Length.CompareTo(y.Length);
			});
			return new List<string>(sorted)[0];
		}
		return string.Empty;
	}

	private string GetSuggestionByTemplate(IExpression expression, string stringContent)
	{
		var userMap = new Dictionary<string, string>();
		if (expression != null)
		{
			userMap.Add(TypeNamePlaceHolder, GetTypeName(expression));
			userMap.Add(MemberNamePlaceHolder, GetMemberName(expression));
			// [String_content] takes the expression's own value cleaned by
			// NormalizeAndReplaceWhiteSpaces, whereas [StringContent] takes the content candidate
			// passed in by the caller.
			userMap.Add(StringContent2PlaceHolder, NormalizeAndReplaceWhiteSpaces(PsiService.GetInstance(expression).GetValueSafety(expression)));
		}
		else
		{
			userMap.Add(TypeNamePlaceHolder, string.Empty);
			userMap.Add(MemberNamePlaceHolder, string.Empty);
			userMap.Add(StringContent2PlaceHolder, string.Empty);
		}
		userMap.Add(ResourceFileNamePlaceHolder, GetResourceFileName());
		userMap.Add(StringContentPlaceHolder, stringContent);

		StringBuilder builder = new StringBuilder(userTemplate_);
		// Each placeholder is replaced throughout the whole template; one absent from the template
		// leaves it unchanged.
		foreach (var pair in userMap)
			builder = builder.Replace(pair.Key, pair.Value);

		return builder.ToString();
	}

	private string GetResourceFileName()
	{
		return ResourceFile.ProjectFile.Location.NameWithoutExtension;
	}

	private static string GetMemberName(IElement expression)
	{
		// The words GetWords finds in the member's declared name are joined with no separator;
		// outside any member the placeholder becomes empty.
		ITypeMemberDeclaration declaration = expression.GetContainingElement<ITypeMemberDeclaration>(true);
        if (declaration != null)
            return string.Join(string.Empty, StringUtil.GetWords(declaration.DeclaredName));
		return string.Empty;
	}

	private static string GetTypeName(IElement expression)
	{
		ITypeDeclaration declaration = expression.GetContainingElement<ITypeDeclaration>(true);
        if (declaration != null)
            return string.Join(string.Empty, StringUtil.GetWords(declaration.DeclaredName));
		return string.Empty;
	}

	/// <summary>
	/// Returns defaultName if it is unused; otherwise searches the suggestions from defaultName's
	/// position to the end, then from the start up to that position, or the whole list when
	/// defaultName is absent. E.g. list [A, B, C] with B and C used gives A. If nothing is free, a
	/// unique key is generated. The chosen name is added to both sets so later calls in the batch
	/// avoid it.
	/// </summary>
	public static string GetUniqueName(HashSet<string> usedNames, HashSet<string> suggestions,
                                           string defaultName, ResourceFile resourceFile)
    {
        var name = string.Empty;

        if (!usedNames.Contains(defaultName))
        {
            usedNames.Add(defaultName);
            name = defaultName;
        }
        else
        {
            var sug = new List<string>(suggestions);
            var index = sug.IndexOf(defaultName);

            if (index > -1 && index < sug.Count)
            {
                var suggestion = GetSuggestion(index, sug.Count, sug, usedNames, resourceFile);

                if (string.IsNullOrEmpty(suggestion))
                    suggestion = GetSuggestion(0, index, sug, usedNames, resourceFile);

                if (!string.IsNullOrEmpty(suggestion))
                    name = suggestion;
            }
            else
            {
                var suggestion = GetSuggestion(0, sug.Count, sug, usedNames, resourceFile);

                if (!string.IsNullOrEmpty(suggestion))
                    name = suggestion;
            }

            if (string.IsNullOrEmpty(name))
            {
                // The key set is read and the unique key generated while holding the file's
                // SyncObject, and the predicate rejects both batch names and existing keys.
                lock (resourceFile.SyncObject)
                {
	                var allKeys = resourceFile.AllKeys;
                    name = ResourceFile.GetUniqueResourceKey(delegate(string candidate)
                    {
                        return !usedNames.Contains(candidate) && !allKeys.ContainsKey(candidate);
                    });
                }
            }
        }

        // An empty result is returned without being recorded in either set.
        if (string.IsNullOrEmpty(name))
            return string.Empty;
        suggestions.Add(name);
        usedNames.Add(name);
        return name;
    }

    public static string GetSuggestion(int start, int end, List<string> suggestions, HashSet<string> usedNames, ResourceFile resourceFile)
	{
		// The range is half-open from start to end; an empty or out-of-bounds range returns null
		// without checking any name.
		if (start >= 0 && start < end && end <= suggestions.Count)
		{
			int index = start;
			while (index < Math.Min(end, suggestions.Count))
			{
				string name = suggestions[index];
				if (!usedNames.Contains(name) && !resourceFile.AllKeys.ContainsKey(name))
				{
					return name;
				}
				index++;
			}
		}
		return null;
	}

    private static string NormalizeAndReplaceWhiteSpaces(string value)
	{
		if (value != null)
		{
			StringBuilder builder = new StringBuilder(value.Length);
			// FormKD splits accented letters into a base letter plus a combining mark, which the
			// loop drops as a non-letter; e.g. "Café au lait!" becomes "Cafe_au_lait".
			const NormalizationForm form = NormalizationForm.FormKD;

			string normalizedValue = value.Normalize(form);
			for (int i = 0; i < normalizedValue.Length; i++)
			{
				char c = normalizedValue[i];
				if (char.IsLetterOrDigit(c))
					builder.Append(c);
				else if (char.IsWhiteSpace(c))
					builder.Append('_');
			}
			return builder.ToString();
		}
		// A null value gives null, which then becomes the [String_content] replacement.
		return null;
	}
}
