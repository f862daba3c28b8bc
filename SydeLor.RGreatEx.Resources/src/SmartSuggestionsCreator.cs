/*
 * Produces resource key suggestions for one or more string expressions and picks a default key
 * according to SuggestionsKind. Process merges two pools. The first holds keys derived from each
 * expression: existing keys with the same value, plus names built from the assignment target, the
 * enclosing declarations and the literal's words. The second holds names made by filling
 * placeholders in a user template. GetResult picks the shortest, the longest, or the shortest
 * template result as the default and returns it with the merged pool. The static GetUniqueName
 * then turns a default into a key not yet used in the batch or the resource file, falling back to
 * generated StringN keys.
 */
using System;
using System.Collections.Generic;
using System.Text;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.Util;
using SydeLor.RGreatEx.Utils.Services;
using SydeLor.RGreatEx.Utils;
using JetBrains.Shell.Progress;
using System.Diagnostics;
using StringUtil = SydeLor.RGreatEx.Utils.StringUtil;

namespace SydeLor.RGreatEx.Resources
{
  public class SmartSuggestionsCreator : SuggestionsCreatorBase
  {
    #region Fields

    private readonly string userTemplate_;

    private readonly SuggestionsKind suggestionsKind;
    /// <summary>
    /// Placeholders are replaced literally and case-sensitively in userTemplate_. For example,
    /// "[ResourceFileName]_[StringContent]" with file Strings.resx and content "Hello" gives
    /// "Strings_Hello".
    /// </summary>
    private const string TypeNamePlaceHolder = "[TypeName]";
    private const string MemberNamePlaceHolder = "[MemberName]";
    private const string ResourceFileNamePlaceHolder = "[ResourceFileName]";    
    private const string StringContentPlaceHolder = "[StringContent]";
    #endregion

    #region Constructors
    public SmartSuggestionsCreator(string userTemplate, SuggestionsKind suggestionsKind, ResourceProvider provider, ResourceFile resourceFile)
        : base(provider, resourceFile)
    {
      userTemplate_ = userTemplate;
      this.suggestionsKind = suggestionsKind;
    }

    protected override Pair<string, HashSet<string>> Process(ICollection<IExpression> expressions)
    {
      HashSet<string> items = GetAllSuggestions(expressions);
      // Template-based names are built separately so the UserTemplate kind can choose its default
      // from them alone.
      HashSet<string> userItems = GetUserSuggestions(expressions);

      return GetResult(items, userItems);
    }


    private Pair<string, HashSet<string>> GetResult(HashSet<string> allSuggestions, ICollection<string> userSuggestions)
    {
      HashSet<string> suggestions = new HashSet<string>(SortByLength(allSuggestions,
        delegate(string x, string y)
        {
          return x.Length.CompareTo(y.Length);

        }));

      // The merged pool is the union of both sources; duplicates collapse.
      suggestions.AddAll(userSuggestions);

      if (suggestions.Count > 0)
      {
        switch (suggestionsKind)
        {
          case SuggestionsKind.Shortest:
            return new Pair<string, HashSet<string>>(FindShortest(suggestions), suggestions);

          case SuggestionsKind.Longest:
            return new Pair<string, HashSet<string>>(FindLongest(suggestions), suggestions);

          case SuggestionsKind.UserTemplate:
            // Chooses only among template results. With no expressions the set is empty, and
            // FindShortest returns "" rather than null.
            return new Pair<string, HashSet<string>>(FindShortest(userSuggestions), suggestions);
        }

        // Smart, and any other kind, takes the first expression-derived item as the set enumerates
        // it, or the first merged item when that pool is empty.
        return new Pair<string, HashSet<string>>(allSuggestions.Count > 0 ? allSuggestions.ToArray()[0] : suggestions.ToArray()[0], suggestions);
      }
      // No candidates at all: the default is null and the set is empty.
      return new Pair<string, HashSet<string>>(null, new HashSet<string>());
    }

    private HashSet<string> GetUserSuggestions(IEnumerable<IExpression> expressions)
    {
      HashSet<string> stringContents = new HashSet<string>();
      
      foreach (IExpression expr in expressions)
      {
        // The break means only the first expression's literal supplies [StringContent] values, and
        // those values are reused for every expression.
        stringContents.AddAll(GetSuggestionsFromString(expr));
        break;
      }

      HashSet<string> userItems = new HashSet<string>(stringContents.Count);
      foreach (IExpression expr in expressions)
      {
        // Each expression is crossed with each content variant: 2 expressions and 3 variants give
        // up to 6 names, fewer when results coincide.
        if (stringContents.Count > 0)
        {
          foreach (string stringContent in stringContents)
            userItems.Add(GetSuggestionByTemplate(expr, stringContent));
        }  
        else
          userItems.Add(GetSuggestionByTemplate(expr, string.Empty));
      }

      HashSet<string> userItemsResult = new HashSet<string>( SortByLength(userItems,
        delegate(string x, string y)
        {
          return x.Length.CompareTo(y.Length);

        }));

      return userItemsResult;
    }

    private HashSet<string> GetAllSuggestions(IEnumerable<IExpression> expressions)
    {
      HashSet<string> items = new HashSet<string>();

      foreach (IExpression expr in expressions)
      {
        // Null entries are skipped. Value-based keys are added only when the literal's value can
        // be read, while declaration-derived names are always added.
        if (expr != null)
        {
          string valueSafety =  StringLiteralService. GetInstance(expr).GetValueSafety(expr);

          if (valueSafety != null)
            items.AddAll(Provider.GetResourceKeySuggestions(ResourceFile,
                                                          valueSafety));

          items.AddAll(GetPropertyNameSuggestions(expr));
        }
      }

      return items;
    }

    private static string FindLongest(ICollection<string> suggestions)
    {
      if ( suggestions.Count > 0)
      {
        // Sorts a copy by descending length and takes the first item. List.Sort is not stable, so
        // equal-length ties have no fixed winner. An empty input gives "".
        var sortByLength = SortByLength(suggestions,
                                        delegate(string x, string y)
                                          {
                                            return y.Length.CompareTo(x.Length);
                                          });

        return new List<string>( sortByLength )[0];
      }
      else
      {
        return string.Empty;
      }
    }

    private static string FindShortest(ICollection<string> suggestions)
    {
      if ( suggestions.Count > 0)
      {
        // Same approach as FindLongest, ascending by length.
        var sortByLength = SortByLength(suggestions,
          delegate(string x,  string y)
        {
          return x.Length.CompareTo(y.Length);
        });         

        return new List<string>( sortByLength) [0];
      }
      else
      {
        return string.Empty;
      }      
    }



    private string GetSuggestionByTemplate(IElement expression, string stringContent)
    {
      // Each placeholder is replaced everywhere it occurs. A template with no placeholders gives
      // the same text for every expression, so the set collapses to one item.
      Dictionary<string, string> dictionary = new Dictionary<string, string>();
      dictionary.Add(TypeNamePlaceHolder, GetTypeName(expression));
      dictionary.Add(MemberNamePlaceHolder, GetMemberName(expression));
      dictionary.Add(ResourceFileNamePlaceHolder, GetResourceFileName());
      dictionary.Add(StringContentPlaceHolder, stringContent);


      StringBuilder result = new StringBuilder(userTemplate_);

      foreach (KeyValuePair<string, string> pair in dictionary)
        result = result.Replace(pair.Key, pair.Value);

      return result.ToString();
    }

    private string GetResourceFileName()
    {
      return ResourceFile.ProjectFile.Location.NameWithoutExtension;
    }

    private static string GetMemberName(IElement expression)
    {
      ITypeMemberDeclaration decl = expression.GetContainingElement<ITypeMemberDeclaration>(true);

      // The enclosing member's name is split into words and rejoined without separators; outside a
      // member the result is "".
      if (decl != null)
        return string.Join(string.Empty, StringUtil.GetWords(decl.DeclaredName));

      return string.Empty;
    }

    private static string GetTypeName(IElement expression)
    {
      ITypeDeclaration decl = expression.GetContainingElement<ITypeDeclaration>(true);

      if (decl != null)
        return string.Join(string.Empty, StringUtil.GetWords(decl.DeclaredName));

      return string.Empty;
    }


    #endregion


    /// <summary>
    /// defaultName is accepted whenever usedNames lacks it; the resource file is not consulted in
    /// that case. Otherwise the list is scanned from defaultName's position to the end, then from
    /// the start up to that position, skipping names used in this batch or in the file. For
    /// example, with [A,B,C,D] and C taken, the order is C, D, A, B. Failing that, a free StringN
    /// is generated. Both sets are mutated.
    /// </summary>
    public static string GetUniqueName(HashSet<string> usedNames, HashSet<string> suggestions, string defaultName, ResourceFile resourceFile)
    {
      string key = null;
      
      //Check if defaultName is unique
      if (!usedNames.Contains(defaultName))
      {
        usedNames.Add(defaultName);
        key = defaultName;
      }
      else
      {
        
        // List order follows the HashSet's enumeration order.
        List<string> list = new List<string>(suggestions);

        int index = list.IndexOf(defaultName);

        if (index > -1 && index < list.Count)
        {
          //Find from the defaultName index
          string found = GetSuggestion(index, list.Count, list, usedNames, resourceFile);

          if (string.IsNullOrEmpty(found))
          {
            found = GetSuggestion(0, index, list, usedNames, resourceFile);
          }

          if (!string.IsNullOrEmpty(found))
            key = found;
        }
        else
        {
          string found = GetSuggestion(0, list.Count, list, usedNames, resourceFile);
          if (!string.IsNullOrEmpty(found))
            key = found;
        }
      
        if ( string.IsNullOrEmpty(key) )
          lock (resourceFile.SyncObject)
          {
            Dictionary<string, string> allKeys = resourceFile.AllKeys;
            key = ResourceFile.GetUniqueResourceKey(
              delegate(string name)
              {
                return !usedNames.Contains(name) && !allKeys.ContainsKey(name);
              });
          }
      }

      // Reached only when every candidate, including String1 through String99999, is taken; the
      // whole operation is cancelled.
      if (string.IsNullOrEmpty(key))
        throw new ProcessCancelledException();

      
      // Recording the key in both sets stops a later call in the same batch from returning it
      // again.
      suggestions.Add(key);

      usedNames.Add(key);

      return key;
    }

    public static string GetSuggestion(int start, int end, List<string> suggestions, HashSet<string> usedNames, ResourceFile resourceFile)
    {
      // Scans the half-open range [start, end) and returns the first name that is neither used in
      // the batch nor present in the file (case-insensitive). An empty or out-of-range span, such
      // as start == end, returns null.
      if (start >= 0 && start < end && end <= suggestions.Count)
      {
        for (int i = start; i < Math.Min(end, suggestions.Count); i++)
        {
          string item = suggestions[i];
          if (usedNames.Contains(item) || resourceFile.AllKeys.ContainsKey(item))
            continue;

          return item;
        }
      }
      return null;
    }
  }
}
