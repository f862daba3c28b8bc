// Stand-in for the host's API: bulbs, context actions and quick fixes (Feature.Services.Bulbs, Intentions.*,
// Daemon.CSharp/VB.ContextActions.Util, ReSharper.TextControl), written from the plug-in's calls only.
using System;
using System.Collections;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Feature.Services.Bulbs;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.CSharp;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Psi.VB;
using JetBrains.TextControl;
using JetBrains.Util;

namespace JetBrains.ReSharper.Feature.Services.Bulbs
{
  public interface IBulbItem
  {
    string Text { get; }
    void Execute(ISolution solution, ITextControl textControl);
  }
}

namespace JetBrains.ReSharper.Intentions.CSharp.ContextActions
{
  public interface ICSharpContextActionDataProvider : IContextActionDataProvider
  {
    CSharpElementFactory ElementFactory { get; }
  }
}

namespace JetBrains.ReSharper.Intentions.VB
{
  public interface IVBContextActionDataProvider : IContextActionDataProvider
  {
    VBElementFactory ElementFactory { get; }
  }
}

namespace JetBrains.ReSharper.Intentions.Legacy
{
  /// <summary>
  /// A context action: available where IsAvailable says; Execute runs ExecuteBeforeTransaction, then ExecuteInternal in a
  /// PSI transaction, then ExecuteInternalPostPSITransaction.
  /// </summary>
  public abstract class ContextActionBase
  {
    protected readonly IContextActionDataProvider myProvider;

    protected ContextActionBase(IContextActionDataProvider provider) { myProvider = provider; }

    public virtual bool IsAvailable(IUserDataHolder cache) { return IsAvailableInternal(); }
    protected abstract bool IsAvailableInternal();
    public abstract IBulbItem[] Items { get; }

    public void Execute(ISolution solution, ITextControl textControl, string text, params object[] data)
    {
      bool needContinue;
      object[] parameters = ExecuteBeforeTransaction(data, out needContinue);
      if (!needContinue) return;
      PsiManager.GetInstance(solution).DoTransaction(args => ExecuteInternal(parameters));
      ExecuteInternalPostPSITransaction(parameters);
    }

    protected virtual object[] ExecuteBeforeTransaction(object[] data, out bool needContinue)
    {
      needContinue = true;
      return data;
    }

    protected abstract void ExecuteInternal(params object[] data);

    protected virtual object[] ExecuteInternalPostPSITransaction(params object[] data) { return data; }
  }

  /// <summary>A context action that is its own single bulb item, with the data provider of its language (the one-item bases of each host version).</summary>
  public abstract class OneItemContextActionBase<TProvider> : ContextActionBase, IBulbItem where TProvider : class, IContextActionDataProvider
  {
    protected OneItemContextActionBase(IContextActionDataProvider provider) : base(provider) { }

    protected TProvider Provider { get { return (TProvider) myProvider; } }
    public abstract string Text { get; }
    public override IBulbItem[] Items { get { return new IBulbItem[] { this }; } }
    public void Execute(ISolution solution, ITextControl textControl) { Execute(solution, textControl, Text); }
    protected override void ExecuteInternal(params object[] data) { ExecuteInternal(); }
    protected abstract void ExecuteInternal();
  }
}

namespace JetBrains.ReSharper.Intentions.CSharp.ContextActions.Util
{
  public abstract class OneItemContextActionBase : Legacy.OneItemContextActionBase<ICSharpContextActionDataProvider>
  {
    protected OneItemContextActionBase(ICSharpContextActionDataProvider provider) : base(provider) { }

    protected T GetSelectedElement<T>(bool allowEmptySelection) where T : class, IElement { return Provider.GetSelectedElement<T>(allowEmptySelection, true); }
  }
}

namespace JetBrains.ReSharper.Intentions
{
  /// <summary>A quick fix for a highlighting; FixBase and the host call these members.</summary>
  public abstract class QuickFixBase : IBulbItem
  {
    protected abstract string GetText();
    protected abstract bool IsAvailableEx();
    protected virtual bool IsValid { get { return true; } }
    protected abstract IEnumerable AffectedElements();
    protected abstract void ExecuteEx(ISolution solution, ITextControl textControl);
    protected virtual void PostExecute(ISolution solution, ITextControl textControl) { }

    public string Text { get { return GetText(); } }
    public bool IsAvailable(IUserDataHolder cache) { return IsValid && IsAvailableEx(); }

    public void Execute(ISolution solution, ITextControl textControl)
    {
      PsiManager.GetInstance(solution).DoTransaction(args => ExecuteEx(solution, textControl));
      PostExecute(solution, textControl);
    }
  }
}

namespace JetBrains.ReSharper.TextControl
{
  public interface IContextActionDataBuilder
  {
    void Build(ISolution solution, ITextControl textControl, IUserDataHolder cache);
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class ContextActionDataBuilderAttribute : Attribute
  {
  }
}

namespace JetBrains.ReSharper.Daemon
{
  /// <summary>How the host makes the data provider of a context action from a solution and a text control.</summary>
  public static class ContextActionDataProviders
  {
    public static Func<ISolution, ITextControl, IContextActionDataProvider> Factory;
    public static IContextActionDataProvider Create(ISolution solution, ITextControl textControl) { return Factory(solution, textControl); }
  }
}

namespace JetBrains.ReSharper.Daemon.CSharp.ContextActions.Util
{
  using JetBrains.ReSharper.Intentions.CSharp.ContextActions;

  /// <summary>The C# context action base of host version 3.</summary>
  public abstract class CSharpContextActionBase : Intentions.Legacy.ContextActionBase
  {
    protected CSharpContextActionBase(ISolution solution, ITextControl textControl)
      : base(ContextActionDataProviders.Create(solution, textControl)) { }

    protected ICSharpContextActionDataProvider Provider { get { return (ICSharpContextActionDataProvider) myProvider; } }
  }

  public abstract class OneItemContextActionBase : Intentions.Legacy.OneItemContextActionBase<ICSharpContextActionDataProvider>
  {
    protected OneItemContextActionBase(ISolution solution, ITextControl textControl)
      : base(ContextActionDataProviders.Create(solution, textControl)) { }
  }
}

namespace JetBrains.ReSharper.Daemon.VB.ContextActions.Util
{
  using JetBrains.ReSharper.Intentions.VB;

  /// <summary>The VB context action base of host version 3.</summary>
  public abstract class VBContextActionBase : Intentions.Legacy.ContextActionBase
  {
    protected VBContextActionBase(ISolution solution, ITextControl textControl)
      : base(ContextActionDataProviders.Create(solution, textControl)) { }

    protected IVBContextActionDataProvider Provider { get { return (IVBContextActionDataProvider) myProvider; } }
  }

  public abstract class OneItemContextActionBase : Intentions.Legacy.OneItemContextActionBase<IVBContextActionDataProvider>
  {
    protected OneItemContextActionBase(ISolution solution, ITextControl textControl)
      : base(ContextActionDataProviders.Create(solution, textControl)) { }
  }
}
