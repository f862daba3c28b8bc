/*
 * Base class for key suggestion generators, and home of the name-building helpers they share.
 * Create returns the smart creator for the four known kinds and the NULL creator for any other
 * kind; NULL yields an empty default and an empty set. The single-expression GetSuggestions wraps
 * its argument in an array, and both overloads end in the subclass's Process. The static helpers
 * build candidate names from the assignment target, the chain of enclosing declarations and the
 * string's own words, mostly as capitalized suffix joins produced by GetNames.
 */
using System;
using System.Collections.Generic;
using SydeLor.RGreatEx.Utils.Services;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.Util;
using SydeLor.RGreatEx.Utils;
using JetBrains.ReSharper.Psi.CSharp.Tree;
using StringUtil = SydeLor.RGreatEx.Utils.StringUtil;

namespace SydeLor.RGreatEx.Resources
{
  public abstract class SuggestionsCreatorBase
  {

    #region Fields
    /// <summary>
    /// This text is split into words whenever the literal is empty or unreadable, so such strings
    /// still get a name.
    /// </summary>
    private const string StringEmpty = "String.Empty";
    private readonly ResourceProvider provider;
    private readonly ResourceFile resourceFile;

    public static readonly SuggestionsCreatorBase NULL = new NullSuggestionsCreator();
    #endregion

    #region Properties

    protected ResourceProvider Provider
    {
      get { return provider; }
    }

    protected ResourceFile ResourceFile
    {
      get { return resourceFile; }
    }

    #endregion

    #region Methods

    protected SuggestionsCreatorBase(ResourceProvider provider, ResourceFile resourceFile)
    {
      this.provider = provider;
      this.resourceFile = resourceFile;
    }

    public static SuggestionsCreatorBase Create(SuggestionsKind suggestionsKind, string userTemplate, ResourceProvider provider, ResourceFile resourceFile)
    {
      switch (suggestionsKind)
      {
        case SuggestionsKind.Smart:
        case SuggestionsKind.UserTemplate:
        case SuggestionsKind.Shortest:
        case SuggestionsKind.Longest:
          return new SmartSuggestionsCreator(userTemplate, suggestionsKind, provider, resourceFile);

      }
      return NULL;
    }

    public Pair<string, HashSet<string>> GetSuggestions(IExpression expression)
    {
      return GetSuggestions(new[] { expression });
    }

    protected abstract Pair<string, HashSet<string>> Process(ICollection<IExpression> expressions);

    public virtual Pair<string, HashSet<string>> GetSuggestions(ICollection<IExpression> expressions)
    {
      return Process(expressions);
    }


    /// <summary>
    /// Union of the three sources with "" removed; the array order follows the set.
    /// </summary>
    protected static string[] GetPropertyNameSuggestions(IExpression stringLiteral)
    {
      HashSet<string> result = new HashSet<string>(20);
      result.AddAll(GetSuggestionsFromRefernces(stringLiteral));
      result.AddAll(GetSuggestionsFromDeclarations(stringLiteral));
      result.AddAll(GetSuggestionsFromString(stringLiteral));
      result.Remove(string.Empty);
      return result.ToArray();
    }


    protected static ICollection<string> GetSuggestionsFromRefernces(IExpression stringLiteral)
    {
      HashSet<string> res = new HashSet<string>();

      // Uses the left-hand side of the assignment the literal belongs to. If there is no such
      // target, the result is an empty set.
      IExpression firstNode = ExpressionsService.GetInstance(stringLiteral).GetAssignmentLeftValue(stringLiteral);

      if (firstNode != null)
      {
        string text = firstNode.GetText();
        string[] words = StringUtil.GetWords(text);

        return SortByLength(
          GetNames(StringUtil.Capitalize(words)),
          delegate(string x, string y)
          {
            return x.Length.CompareTo(y.Length);

          }
        );
      }

      return res;
    }

    protected static ICollection<string> GetSuggestionsFromDeclarations(IExpression stringLiteral)
    {
      // Two walks: one from the nearest declaration of any kind, one from the nearest type member
      // declaration. Their union is capitalized and sorted.
      HashSet<string> result = new HashSet<string>(2);
      result.AddAll(GetSuggestionsFromDecration<IDeclaration>(stringLiteral));
      result.AddAll(GetSuggestionsFromDecration<ITypeMemberDeclaration>(stringLiteral));
      return SortByLength(StringUtil.Capitalize(result), delegate(string x, string y)
        {
          return x.Length.CompareTo(y.Length);

        });
    }

    protected static ICollection<string> SortByLength(ICollection<string> items, Comparison<string> comparison)
    {
      // Sorts a copy; the input collection is left untouched.
      List<string> result = new List<string>(items);
      result.Sort(comparison);
      return result;
    }

    protected static ICollection<string> GetSuggestionsFromDecration<T>(IExpression stringLiteral) where T : IDeclaration
    {
      HashSet<string> result = new HashSet<string>(2);

      string key = string.Empty;

      // Walks outward, prepending each capitalized declared name and recording every stage. For
      // example, a literal in method save inside class Form yields "Save", then "FormSave", and so
      // on for further enclosing declarations.
      for (IDeclaration d = stringLiteral.GetContainingElement<T>(false); d != null;
        d = d.GetContainingElement<IDeclaration>(false))
      {
        key = JetBrains.Util.StringUtil.Capitalize(d.DeclaredName) + key;
        result.Add(key);
      }
      return result;
    }

    protected static ICollection<string> GetSuggestionsFromString(IExpression stringLiteral)
    {
      // A null expression fails here rather than in the literal service.
      Assertion.IsNotNull(stringLiteral, "stringLiteral");

      string str = StringLiteralService.GetInstance(stringLiteral).GetValueSafety(stringLiteral);

      if (string.IsNullOrEmpty(str))
        return StringUtil.GetWords(StringEmpty);
      ICollection<string> strings = StringUtil.Capitalize(StringUtil.GetWords(str));

      return SortByLength(
        GetNames(strings),
        delegate(string x, string y)
        {
          return x.Length.CompareTo(y.Length);

        }
      );
    }

    #endregion

    /// <summary>
    /// Returns every suffix of the word list joined without separators: ["Save","File","Dialog"]
    /// gives "SaveFileDialog", "FileDialog" and "Dialog". An empty list gives an empty set.
    /// </summary>
    public static ICollection<string> GetNames(ICollection<string> words)
    {
      string[] items = new List<string>(words).ToArray();

      HashSet<string> result = new HashSet<string>(words.Count);
      for (int i = 0; i < words.Count; i++)
        result.Add(string.Join(string.Empty, items, i, words.Count - i));

      return result;
    }


    #region NullSuggestionsCreator

    /// <summary>
    /// Has a null provider and a null file; its Process never touches either.
    /// </summary>
    private class NullSuggestionsCreator : SuggestionsCreatorBase
    {
      #region Constructors
      public NullSuggestionsCreator()
        : base(null, null)
      {
      }
      #endregion

      #region Methods

      protected override Pair<string, HashSet<string>> Process(ICollection<IExpression> expressions)
      {
        HashSet<string> res = new HashSet<string>();
        return new Pair<string, HashSet<string>>(string.Empty, res);
      }
      #endregion

    }
    #endregion
  }
}
