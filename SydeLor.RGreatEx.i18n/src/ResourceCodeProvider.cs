/*
 * Base class for the language-specific code side of resource handling. Abstract members decide
 * support, find the generated accessors for a resource key, build accessor expressions and derive
 * names. Shared logic optimizes usings, picks a CodeDom provider, resolves usages to declared
 * elements and swaps expressions for accessor expressions. RenameResource renames the accessors
 * and their usages, then rewrites the key literals in the generated code file. The nested NULL
 * implementation gives inert answers wherever no real provider applies.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;

using JetBrains.ActionManagement;
using JetBrains.Application;
using JetBrains.Application.Progress;
using JetBrains.DocumentModel;
using JetBrains.IDE;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.CSharp;
using JetBrains.ReSharper.Psi.ExtensionsAPI.Tree;
using JetBrains.ReSharper.Psi.Resolve;
using JetBrains.ReSharper.Psi.Search;
using JetBrains.ReSharper.Psi.Services;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Psi.VB;
using JetBrains.ReSharper.Refactorings.Common;
using JetBrains.ReSharper.Refactorings.Function2Property;
using JetBrains.ReSharper.Refactorings.Rename;
using JetBrains.ReSharper.Refactorings.RenameModel;
using JetBrains.ReSharper.Refactorings.Workflow;
using JetBrains.Util;

using Microsoft.CSharp;
using Microsoft.VisualBasic;

using SydeLor.Annotations;
using SydeLor.RGreatEx.Services.PSI;
using SydeLor.RGreatEx.Utils;

namespace SydeLor.RGreatEx.i18n {
  public abstract class ResourceCodeProvider {
    /// <summary>
    /// Shared inert instance built on ResourceProvider.Null; its members answer false, null, empty
    /// or an unchanged name, so callers can use it instead of checking for null.
    /// </summary>
    public static readonly ResourceCodeProvider NULL = new NullResourceCodeProvider(ResourceProvider.Null);

    protected ResourceCodeProvider([NotNull] ResourceProvider resourceProvider) {
      // The null check plus the private setter keep ResourceProvider non-null for the object's
      // whole lifetime.
      if (resourceProvider == null) throw new ArgumentNullException("resourceProvider");
      ResourceProvider = resourceProvider;
    }

    [NotNull]
    public ResourceProvider ResourceProvider { get; private set; }

    public abstract bool Supported([CanBeNull] ResourceFile resourceFile);

    /// <summary>
    /// The params array itself may be null, not only its elements.
    /// </summary>
    public abstract bool CanGetCodeForStrings([CanBeNull] ResourceFile file, [CanBeNull] params IExpression[] strings);

    [NotNull]
    public abstract IList<ResourceAccessor> GetResourceAccessors([NotNull] ResourceFile resourceFile, [NotNull] string resourceKey);

    [CanBeNull]
    public abstract IExpression CreateExpression([NotNull] ResourceAccessor accessor, [NotNull] IExpression expression);

    public abstract string VerifyResourceName(string name);

    public abstract string GetResourceKey([CanBeNull] IDeclaredElement element);

    public abstract string GetNewName([CanBeNull] IDeclaredElement element, [NotNull] string newIdentifierName);

    public abstract bool IsAvailable([NotNull] ResourceFile resourceFile, [NotNull] IProject codeProject);

    public abstract string GetResourceKey([CanBeNull] IElement usage);

    public abstract bool CanRename([CanBeNull] IElement usage);

    public abstract bool CanBeMoreSafely(ResourceFile resourceFile, string resourceKey, IExpression usage);

    /// <summary>
    /// Returns true only when a non-ASP project file has a PSI file and its usings were optimized
    /// around the expression; ASP files and files without PSI return false so callers know nothing
    /// ran.
    /// </summary>
    public virtual bool OptimizeUsings([NotNull] IProjectFile projectFile, [NotNull] IExpression expression, [NotNull] IProgressIndicator progressIndicator) {
      if (projectFile == null) throw new ArgumentNullException("projectFile");
      if (expression == null) throw new ArgumentNullException("expression");
      if (progressIndicator == null) throw new ArgumentNullException("progressIndicator");
      if (projectFile.LanguageType != ProjectFileType.ASP)
      {
        var file = PsiManager.PsiFile(projectFile);
        if (file != null) {
          PsiUtil.OptimizeUsings(expression, file, progressIndicator);
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Whole-file variant: it skips invalid project files rather than ASP ones, and it is not
    /// virtual.
    /// </summary>
    public bool OptimizeUsings([NotNull] IProjectFile projectFile, [NotNull] IProgressIndicator progressIndicator) {
      if (projectFile == null) throw new ArgumentNullException("projectFile");
      if (progressIndicator == null) throw new ArgumentNullException("progressIndicator");
      if (projectFile.IsValid) {
        var file = PsiManager.PsiFile(projectFile);
        if (file != null) {
          PsiUtil.OptimizeUsings(file, progressIndicator);
          return true;
        }
      }
      return false;
    }

    [NotNull]
    public virtual CodeDomProvider GetCodeProvider() {
      // Visual Basic gets VBCodeProvider; C# and any other language fall back to
      // CSharpCodeProvider. Each call returns a new instance.
      if (ResourceProvider.PsiLanguageType == CSharpLanguageService.CSHARP) return new CSharpCodeProvider();
      if (ResourceProvider.PsiLanguageType == VBLanguageService.VBASIC) return new VBCodeProvider();
      return new CSharpCodeProvider();
    }

    /// <summary>
    /// The base class declines to rename declared elements; only overrides can allow it.
    /// </summary>
    public virtual bool CanRename([CanBeNull] IDeclaredElement declaredElement) {
      return false;
    }

    [NotNull]
    public virtual IList<IProjectFile> FindResourcesByUsage([CanBeNull] IElement usage) {
      if (usage != null) {
        var declaredElement = GetDeclaredElement(usage);
        if (declaredElement != null) return declaredElement.GetProjectFiles();
        var file = usage.GetContainingFile();
        if (file != null) return new[] {file.ProjectFile};
      }
      return EmptyArray<IProjectFile>.Instance;
    }

    [CanBeNull]
    public IDeclaredElement GetDeclaredElement([CanBeNull] IElement usage) {
      if (usage != null) {
        var file = usage.GetContainingFile();
        if (file != null && file.IsValid()) {
          var psiService = PsiService.GetInstance(file);
          var reference = psiService.GetReference(usage);
          if (reference != null) return psiService.GetDeclaredElement(reference);
          return usage as IDeclaredElement;
        }
      }
      return null;
    }

    [NotNull]
    public virtual PsiLanguageType GetCodeLanguageType([NotNull] ResourceFile resourceFile) {
      if (resourceFile == null) throw new ArgumentNullException("resourceFile");
      return resourceFile.ProjectFile.GetPsiLanguageType();
    }

    /// <summary>
    /// Renames the generated accessors for oldName, their usages across the solution and the key
    /// literals in the generated file. All of it runs only when a generated code file exists and
    /// can be made writable.
    /// </summary>
    public virtual void RenameResource([NotNull] IProgressIndicator indicator, [NotNull] ResourceFile resourceFile, [NotNull] string oldName, [NotNull] string newName) {
      if (indicator == null) throw new ArgumentNullException("indicator");
      if (resourceFile == null) throw new ArgumentNullException("resourceFile");
      if (oldName == null) throw new ArgumentNullException("oldName");
      if (newName == null) throw new ArgumentNullException("newName");

      // Without a generated code file the method returns silently and changes nothing.
      var generatedCodeFile = resourceFile.GetGeneratedCodeFile();
      if (generatedCodeFile != null) {
        var documentManager = DocumentManager.GetInstance(generatedCodeFile.GetSolution());
        var document = documentManager.GetDocument(generatedCodeFile);
        // The cookie is disposed in the finally block, whether the rename succeeds, is cancelled
        // or throws.
        var modificationCookie = documentManager.EnsureWritable(document);
        try {
          // A document that cannot be made writable cancels the whole operation.
          if (modificationCookie.EnsureWritableResult == EnsureWritableResult.FAILURE) throw new ProcessCancelledException();

          using (var progress = new SubProgressIndicator(indicator, 1.0)) {
            const string commandName = "Rename resource";
            TransactionHandler changeFileNameHandler = null;

            // Three steps share the indicator equally: searching references, renaming code and
            // rewriting the key literals.
            progress.Start(3);
            // resourceName is the identifier form used for code renames, while newName stays raw
            // and is written into the key string literals by the action below.
            var resourceName = VerifyResourceName(newName);
            var resourceAccessors = GetResourceAccessors(resourceFile, oldName);

            var elementPointers = new List<IDeclaredElement>(resourceAccessors.Count);
            // Only accessors that are declared elements can be renamed; the others are dropped
            // here.
            foreach (var resourceAccessor in resourceAccessors) {
              if (resourceAccessor.Accessor is IDeclaredElement) elementPointers.Add((IDeclaredElement)resourceAccessor.Accessor);
            }

            var renames = new List<AtomicRenameBase>(elementPointers.Count);
            foreach (var elementPointer in elementPointers) {
              var newCodeName = GetNewName(elementPointer, resourceName);
              renames.Add(new AtomicRename(elementPointer, newCodeName));
            }

            // With no renamable accessor nothing happens, including no change to the key literals.
            if (renames.Count > 0) {
              // For each renamed element, finds the string literal key that declares it in the
              // generated file and replaces it with a literal of newName; elements without a key
              // are skipped.
              Action<object[]> changeFileNameAction = (v) => {
                foreach (var elementPointer in elementPointers) {
                  var resourceKey = ResourceProvider.PsiService.GetResourceKeyByDeclaration(generatedCodeFile, elementPointer);
                  if (resourceKey != null) {
                    var newResourceKey = ResourceProvider.PsiService.CreateStringLiteral(resourceKey.GetPsiModule(), newName);
                    ReplaceElement(resourceKey, newResourceKey);
                  }
                }
              };

              using (ReadLockCookie.Create()) {
                progress.CurrentItemText = SydeLor.RGreatEx.Resources.SR.SearchingReferencesProgress;
                using (var finderProgress = new SubProgressIndicator(progress, 1.0)) {
                  // Usages of every rename pair are searched under a read lock, before the write
                  // lock is taken.
                  var elementRenameData = AtomicRenameBase.GetPairs(renames, false);
                  new SimilarElementsFinder(elementRenameData, SearchPattern.FIND_USAGES).Find(finderProgress, null);
                }
              }

              using (WriteLockCookie.Create()) {
                progress.CurrentItemText = SydeLor.RGreatEx.Resources.SR.RenamingCodeProgress;
                var solution = resourceFile.ProjectFile.GetSolution();
                var renameWorkflow = new RenameWorkflow(solution);
                // The workflow receives resourceName, and the data context points at the first
                // rename's element, so the workflow itself handles renames[0].
                renameWorkflow.SetRenameDataProvider(new SimpleRenameDataProvider(resourceName));
                var dataContext = new DataContext();
                dataContext.SetData(JetBrains.ReSharper.Psi.Services.DataConstants.PSI_LANGUAGE_TYPE, renames[0].DeclaredElement.Language);
                dataContext.SetData(JetBrains.ReSharper.Psi.Services.DataConstants.DECLARED_ELEMENT, renames[0].DeclaredElement);
                dataContext.SetData(JetBrains.IDE.DataConstants.SOLUTION, solution);
                // If the workflow is not available, neither the code nor the key literals change.
                if (renameWorkflow.IsAvailable(dataContext)) {
                  using (ReadLockCookie.Create()) {
                    renameWorkflow.Initialize(dataContext);
                    // Walks the pending pages without UI progress, committing each one to get the
                    // next, and stops at the first page whose Initialize returns true; each page's
                    // view is disposed after use.
                    for (var currentPage = renameWorkflow.FirstPendingRefactoringPage;
                              currentPage != null;
                              currentPage = currentPage.Commit(NullProgressIndicator.Instance, new CustomPageCommitFlags())) {
                      using (currentPage.View) {
                        if (currentPage.Initialize(NullProgressIndicator.Instance)) {
                          break;
                        }
                      }
                    }
                  }

                  // Commits the initial stage with resourceName, so the refactoring created next
                  // knows the target name.
                  renameWorkflow.CommitInitialStage(resourceName, NullProgressIndicator.Instance, false);
                  using (var renameProgress = new SubProgressIndicator(progress, 1.0)) {
                    renameProgress.Start(renames.Count);
                    var renameRefactoring = (RenameRefactoring)renameWorkflow.CreateRefactoring(new RefactoringDriver(new RefactoringDriverStorage()));
                    // This fixes a 'System.NullReferenceException: Object reference not set to an instance of an object.' when renaming resources in another project
                    // When the resource is in another project the reference would point to the generated file. Renaming the reference first fixes this.
                    PsiUtil.DoTransaction("Rename resource", (v) => {
                      // The loop starts at 1 because renames[0] is renamed by
                      // renameRefactoring.Execute. With three accessors, renames[1] and renames[2]
                      // are renamed here, then Execute handles the first.
                      if (renames.Count > 1) {
                        for (var i = 1; i < renames.Count; i++) {
                          using (var referenceProgress = new SubProgressIndicator(renameProgress, 1.0)) {
                            renames[i].Rename(renameRefactoring, referenceProgress, false);
                          }
                        }
                      }
                      using (var declarationProgress = new SubProgressIndicator(renameProgress, 1.0)) {
                        renameRefactoring.Execute(declarationProgress);
                      }
                    });
                  }

                  using (new SubProgressIndicator(progress, 1.0)) {
                    // The key rewrite runs as its own transaction, after the code rename has
                    // finished.
                    if (changeFileNameHandler == null) changeFileNameHandler = new TransactionHandler(changeFileNameAction);
                    PsiUtil.DoTransaction(commandName, changeFileNameHandler);
                  }
                }
              }
            }
          }
        } finally {
          modificationCookie.Dispose();
        }
      }
    }

    [CanBeNull]
    public virtual IExpression UseResourceAccessor([NotNull] ICollection<ResourceAccessor> resourceAccessors, IExpression expression) {
      if (resourceAccessors == null) throw new ArgumentNullException("resourceAccessors");
      foreach (var resourceAccessor in resourceAccessors) return UseResourceAccessor(resourceAccessor, expression);
      return null;
    }

    [CanBeNull]
    public virtual IExpression UseResourceAccessor([NotNull] ResourceAccessor accessor, [NotNull] IExpression expression) {
      // The expression is built by the accessor's own CodeProvider, which may differ from this
      // instance. If it builds nothing, the original expression stays in place and null is
      // returned.
      if (accessor == null) throw new ArgumentNullException("accessor");
      if (expression == null) throw new ArgumentNullException("expression");
      var resExpression = accessor.CodeProvider.CreateExpression(accessor, expression);
      if (resExpression != null) return ReplaceElement(expression, resExpression);
      return null;
    }

    [CanBeNull]
    protected virtual IExpression ReplaceElement([NotNull] IElement oldElement, [NotNull] IElement newElement) {
      if (oldElement == null) throw new ArgumentNullException("oldElement");
      if (newElement == null) throw new ArgumentNullException("newElement");
      using (WriteLockCookie.Create()) {
        return ModificationUtil.ReplaceChild(oldElement.ToTreeNode(), newElement.ToTreeNode()) as IExpression;
      }
    }

    /// <summary>
    /// Inert implementation behind NULL: it supports nothing, offers no accessors and refuses every
    /// rename.
    /// </summary>
    private class NullResourceCodeProvider : ResourceCodeProvider {
      public NullResourceCodeProvider(ResourceProvider resourceProvider) : base(resourceProvider) { }

      public override bool CanGetCodeForStrings(ResourceFile file, params IExpression[] strings) {
        return false;
      }

      public override IExpression CreateExpression(ResourceAccessor accessor, IExpression expression) {
        return null;
      }

      public override string VerifyResourceName(string name) {
        return String.Empty;
      }

      public override bool Supported(ResourceFile resourceFile) {
        return false;
      }

      public override string GetResourceKey(IDeclaredElement element) {
        return null;
      }

      public override IList<ResourceAccessor> GetResourceAccessors(ResourceFile resourceFile, string resourceKey) {
        return EmptyArray<ResourceAccessor>.Instance;
      }

      /// <summary>
      /// The name is returned unchanged, so callers still get a usable name.
      /// </summary>
      public override string GetNewName(IDeclaredElement element, string newIdentifierName) {
        return newIdentifierName;
      }

      public override bool IsAvailable(ResourceFile resourceFile, IProject codeProject) {
        return false;
      }

      public override string GetResourceKey(IElement usage) {
        return null;
      }

      public override bool CanRename(IElement usage) {
        return false;
      }

      public override PsiLanguageType GetCodeLanguageType(ResourceFile resourceFile) {
        return PsiLanguageType.UNKNOWN;
      }

      public override bool CanBeMoreSafely(ResourceFile resourceFile, string resourceKey, IExpression usage) {
        return false;
      }
    }
  }
}
