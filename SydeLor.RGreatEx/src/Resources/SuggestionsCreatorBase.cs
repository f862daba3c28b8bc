/*
 * Turns string literals into candidate resource names. Create picks a creator by SuggestionsKind,
 * or the shared NULL instance, and both GetSuggestions overloads for expressions feed the
 * subclass's Process. The helpers draw names from three places: the text left of an assignment,
 * the names of the declarations enclosing the literal, and the words of the literal's own value.
 * Each source splits text into words, capitalizes them, joins word suffixes into names and sorts
 * them shortest first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.Util;
using SydeLor.RGreatEx.i18n;
using SydeLor.RGreatEx.Services.PSI;
using SydeLor.RGreatEx.Utils;
using StringUtil=SydeLor.RGreatEx.Utils.StringUtil;

namespace SydeLor.RGreatEx.Resources
{
  public abstract class SuggestionsCreatorBase
  {
    /// <summary>
    /// Null object: this creator returns an empty name and an empty set, so callers of Create need
    /// not test for null.
    /// </summary>
    private class NullSuggestionsCreator : SuggestionsCreatorBase
    {
      #region Constructors and Destructors
      public NullSuggestionsCreator()
        : base(null, null)
      {
      }
      #endregion
      #region Method overrides
      protected override Pair<string, HashSet<string>> Process(ICollection<IExpression> expressions)
      {
        HashSet<string> result = new HashSet<string>();
        return new Pair<string, HashSet<string>>(string.Empty, result);
      }
      #endregion
    }

    public static readonly SuggestionsCreatorBase NULL = new NullSuggestionsCreator();
    private const string StringEmpty = "String.Empty";
    private readonly ResourceProvider provider;
    private readonly ResourceFile resourceFile;

    #region Constructors and Destructors
    protected SuggestionsCreatorBase(ResourceProvider provider, ResourceFile resourceFile)
    {
      this.provider = provider;
      this.resourceFile = resourceFile;
    }
    #endregion
    #region Properties & Events

    protected ResourceProvider Provider
    {
      get
      {
        return provider;
      }
    }

    protected ResourceFile ResourceFile
    {
      get
      {
        return resourceFile;
      }
    }
    #endregion
    #region Methods
    public static SuggestionsCreatorBase Create(SuggestionsKind suggestionsKind, string userTemplate,
                                                ResourceProvider provider, ResourceFile resourceFile)
    {
      switch (suggestionsKind)
      {
        case SuggestionsKind.Smart:
        case SuggestionsKind.UserTemplate:
        case SuggestionsKind.Shortest:
        case SuggestionsKind.Longest:
          // All four kinds share one implementation, and the kind and userTemplate are passed on
          // for it to tell them apart.
          return new SmartSuggestionsCreator(userTemplate, suggestionsKind, provider, resourceFile);
      }
      return NULL;
    }

    public Pair<string, HashSet<string>> GetSuggestions(IExpression expression)
    {
      // Wraps the single expression in a one-element array so both overloads reach the same
      // Process.
      return GetSuggestions(new[]
      {
        expression
      });
    }

    public virtual Pair<string, HashSet<string>> GetSuggestions(ICollection<IExpression> expressions)
    {
      return Process(expressions);
    }

    public virtual ICollection<string> GetSuggestions(string value)
    {
      return GetSuggestionsFromWords(value);
    }

    private static ICollection<string> GetSuggestionsFromWords(string value)
    {
      // A null or empty value yields the words of the literal text "String.Empty". They are
      // returned without the normalizing, joining or sorting that the other branch applies.
      if (string.IsNullOrEmpty(value))
        return StringUtil.GetWords(StringEmpty);
      else
      {
        List<string> names = new List<string>();
        string[] words = StringUtil.GetWords(value);
        foreach (string item in words)
        {
          string normalizedItem = Normalize(item);
          // Words that lose every character in Normalize are dropped before capitalizing.
          if (!string.IsNullOrEmpty(normalizedItem))
            names.Add((StringUtil.Capitalize(normalizedItem)));
        }
        // Example: if GetWords splits "save file" into save and file, the names are SaveFile and
        // File, sorted to File, SaveFile.
        return SortByLength(GetNames(names), (x, y) =>
          x.Length.CompareTo(y.Length));
      }
    }

    #region Helpers
    protected ICollection<string> GetPropertyNameSuggestions(IExpression stringLiteral)
    {
      HashSet<string> result = new HashSet<string>();
      // The three sources go into one set. Names found by more than one source appear once, the
      // length order of each source is lost, and the empty string is removed last.
      result.UnionWith(GetSuggestionsFromRefernces(stringLiteral));
      result.UnionWith(GetSuggestionsFromDeclarations(stringLiteral));
      result.UnionWith(this.GetSuggestionsFromString(stringLiteral));
      result.Remove(string.Empty);
      return result;
    }

    protected static ICollection<string> GetSuggestionsFromRefernces(IExpression stringLiteral)
    {
      HashSet<string> result = new HashSet<string>();
      IExpression assignment = PsiService.GetInstance(stringLiteral).GetAssignmentLeftPart(stringLiteral);
      // The assignment's left-hand text supplies words only when an assignment part is found;
      // otherwise the empty set is returned.
      if (assignment != null)
      {
        string leftSide = assignment.GetText();
        string[] words = StringUtil.GetWords(leftSide);
        return SortByLength(GetNames(StringUtil.Capitalize(words)), (x, y) =>
          x.Length.CompareTo(y.Length));
      }
      return result;
    }

    protected static ICollection<string> GetSuggestionsFromDeclarations(IExpression stringLiteral)
    {
      HashSet<string> result = new HashSet<string>();

      result.UnionWith(GetSuggestionsFromDecration<IDeclaration>(stringLiteral));
      result.UnionWith(GetSuggestionsFromDecration<ITypeMemberDeclaration>(stringLiteral));

      return SortByLength(StringUtil.Capitalize(result), (x, y) =>
        x.Length.CompareTo(y.Length));
    }

    protected static ICollection<string> SortByLength(ICollection<string> items, Comparison<string> comparison)
    {
      // Sorts a copy and leaves the input collection untouched. List.Sort is not stable, so names
      // of equal length may come out in any order.
      List<string> list = new List<string>(items);
      list.Sort(comparison);
      return list;
    }

    protected static ICollection<string> GetSuggestionsFromDecration<T>(IExpression stringLiteral)
      where T : IDeclaration
    {
      HashSet<string> result = new HashSet<string>();
      string suggestionPart = string.Empty;
      IDeclaration declaration = stringLiteral.GetContainingElement<T>(false);
      // Walks outward from the nearest enclosing T through each enclosing declaration and prepends
      // each name, so every entry is longer than the last. Example: a literal in method Load of
      // class MainForm yields Load, then MainFormLoad.
      while (declaration != null)
      {
        suggestionPart = StringUtil.Capitalize(declaration.DeclaredName) + suggestionPart;
        result.Add(suggestionPart);
        declaration = declaration.GetContainingElement<IDeclaration>(false);
      }
      return result;
    }

    protected IEnumerable<string> GetSuggestionsFromString(IExpression stringLiteral)
    {
      if (stringLiteral == null)
        throw new ArgumentNullException("stringLiteral");

      return GetSuggestionsFromWords(PsiService.GetInstance(stringLiteral).GetValueSafety(stringLiteral));
    }

    private static string Normalize(string value)
    {
      if (value == null)
        return null;

      StringBuilder sb = new StringBuilder(value.Length);
      // FormKD splits compatibility characters and accented letters. A ligature "ﬁ" becomes "fi",
      // and "é" becomes "e" plus a combining mark, which the letter-or-digit test drops along with
      // spaces and punctuation.
      foreach (char c in value.Normalize(NormalizationForm.FormKD))
      {
        if (char.IsLetterOrDigit(c))
          sb.Append(c);
      }
      return sb.ToString();
    }

    public static ICollection<string> GetNames(ICollection<string> words)
    {
      // Copies to an array because string.Join needs one, and each pass joins the words from index
      // i to the end. Example: A, B, C gives ABC, BC and C; an empty input gives an empty set.
      string[] wordArray = new List<string>(words).ToArray(); 
      HashSet<string> result = new HashSet<string>();
      for (int i = 0; i < words.Count; i++)
        result.Add(string.Join(string.Empty, wordArray, i, words.Count-i));
      return result;
    }
    #endregion
    protected abstract Pair<string, HashSet<string>> Process(ICollection<IExpression> expressions);
    #endregion
  }
}
