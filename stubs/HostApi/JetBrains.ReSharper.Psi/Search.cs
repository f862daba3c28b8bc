// Stand-in for the host's API: search domains, caches and naming (JetBrains.ReSharper.Psi.Search,
// .Impl.Search.SearchDomain, .Impl.Caches2, .Naming), written from the plug-in's calls only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Progress;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.Util;

namespace JetBrains.ReSharper.Psi.Search
{
  public interface ISearchDomain
  {
    void Accept(ProjectVisitor visitor);
  }

  /// <summary>A found piece of text in a file.</summary>
  public class FindResultText
  {
    public FindResultText(IFile file, DocumentRange range) { File = file; DocumentRange = range; }
    public IFile File { get; private set; }
    public DocumentRange DocumentRange { get; private set; }
  }

  /// <summary>Finds a substring in a character range.</summary>
  public class StringSearcher
  {
    private readonly string text;
    public StringSearcher(string text) { this.text = text; }

    /// <summary>The offset of the first occurrence in [start, end), or -1.</summary>
    public int Find(char[] buffer, int start, int end)
    {
      int index = new string(buffer, start, end - start).IndexOf(text, StringComparison.Ordinal);
      return index < 0 ? -1 : start + index;
    }
  }

  public enum SearchPattern { FIND_USAGES, FIND_TEXT }
}

namespace JetBrains.ReSharper.Psi.Impl.Search.SearchDomain
{
  using JetBrains.ReSharper.Psi.Search;

  public class SearchDomainFactory
  {
    public static readonly SearchDomainFactory Instance = new SearchDomainFactory();

    public ISearchDomain CreateSearchDomain(IProjectItem item) { return new ItemDomain(item); }
    public ISearchDomain CreateSearchDomain(IFile file) { return new ItemDomain(file.ProjectFile); }

    private class ItemDomain : ISearchDomain
    {
      private readonly IProjectItem item;
      public ItemDomain(IProjectItem item) { this.item = item; }
      public void Accept(ProjectVisitor visitor) { if (item != null) item.Accept(visitor); }
    }
  }

  /// <summary>Counts the files of a domain.</summary>
  public class DomainMeasuringVisitor : RecursiveProjectVisitor
  {
    public int FileCount { get; private set; }
    public override void VisitProjectFile(IProjectFile projectFile) { FileCount++; }
  }
}

namespace JetBrains.ReSharper.Psi.Impl.Caches2
{
  public class PsiCacheNotifier
  {
    private static readonly PsiCacheNotifier instance = new PsiCacheNotifier();
    public static PsiCacheNotifier GetInstance(ISolution solution) { return instance; }
    public bool IsShown { get; private set; }
    /// <summary>
    /// Only sets a flag, and nothing is shown, unlike the host's notifier.
    /// </summary>
    public void Show() { IsShown = true; }
    public void Hide() { IsShown = false; }
    public void SetHeaderText(string text) { }
  }

  public class PsiCacheNotifierAdapter : ProgressIndicator
  {
    public PsiCacheNotifierAdapter(PsiCacheNotifier notifier) { }
  }

  public class CacheManagerEx
  {
    public static Func<ISolution, CacheManagerEx> Factory = solution => new CacheManagerEx();
    public static CacheManagerEx GetInstance(ISolution solution) { return Factory(solution); }
    public virtual IAttributesSet GetModuleAttributes(IPsiModule module) { throw new NotImplementedException(); }
  }
}

namespace JetBrains.ReSharper.Psi.Naming
{
  /// <summary>Name suggestions: words of the expression's text and type, in camel case.</summary>
  public interface INamesCollection : IEnumerable<string>
  {
    void AddContext(IExpression expression);
    void AddDeclaredElement(IDeclaredElement element);
    void AddName(string name);
    void AddType(IType type);
    IList<string> GetNames(DefaultNamingStyle.NamingEntityKind kind);
    void UnionWith(IEnumerable<string> names);
  }

  public class DefaultNamingStyle
  {
    public enum NamingEntityKind { VariableOrParameter, Field, Property, Constant }
  }

  public class Names : INamesCollection
  {
    private readonly List<string> names = new List<string>();
    public Names(ISolution solution, PsiLanguageType language) { }

    public void AddContext(IExpression expression) { UnionWith(NamingManager.SuggestRoots(expression)); }
    public void AddDeclaredElement(IDeclaredElement element) { if (element != null) AddName(element.ShortName); }
    public void AddName(string name) { if (!string.IsNullOrEmpty(name) && !names.Contains(name)) names.Add(name); }
    public void AddType(IType type) { if (type != null) AddName(type.ToString()); }
    /// <summary>
    /// The kind is ignored, where the host applies the naming rules for it.
    /// </summary>
    public IList<string> GetNames(DefaultNamingStyle.NamingEntityKind kind) { return names.ToList(); }
    public void UnionWith(IEnumerable<string> other) { foreach (string name in other) AddName(name); }
    public IEnumerator<string> GetEnumerator() { return names.GetEnumerator(); }
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
  }

  public static class NamingManager
  {
    /// <summary>The words of the expression's text, joined in Pascal case.</summary>
    public static IList<string> SuggestRoots(IExpression expression)
    {
      var result = new List<string>();
      if (expression == null) return result;
      string[] words = new string(expression.GetText().Where(c => char.IsLetterOrDigit(c) || char.IsWhiteSpace(c)).ToArray())
        .Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
      string root = string.Concat(words.Take(4).Select(w => char.ToUpperInvariant(w[0]) + w.Substring(1)).ToArray());
      if (root.Length > 0 && !char.IsDigit(root[0])) result.Add(root);
      return result;
    }

    public static IList<string> SuggestShortNames(IEnumerable<string> roots, Settings.NamedElementKinds kinds, PsiLanguageType language, ISolution solution)
    {
      // Gives the roots unchanged, ignoring kinds and language, where the host shapes them into
      // names by the naming settings.
      return roots.ToList();
    }
  }
}

namespace JetBrains.ReSharper.Psi.Naming.Settings
{
  [Flags]
  public enum NamedElementKinds { Variables = 1, Constants = 2 }
}
