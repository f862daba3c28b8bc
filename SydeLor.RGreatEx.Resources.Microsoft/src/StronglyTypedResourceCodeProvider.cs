/*
 * Supplies code for resource files whose custom tool is one of three known generator names,
 * matched without case, and maps between resource keys and the static properties of the generated
 * class. Replacing a literal takes two steps: GetTypedAccessForResource asks the
 * ExpressionsService for a property access expression, and CreateExpression substitutes that
 * object into a $0 template. For renames, GetTypedAccessors goes from a key to the generated
 * properties whose literals feed a ResourceManager GetString, GetObject or GetStream method, and
 * GetResourceKey goes from such a property back to its key.
 */
using System;
using System.Collections.Generic;
using System.Resources.Tools;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Editor;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.Shell.Progress;
using JetBrains.Util;
using SydeLor.RGreatEx.Utils;
using SydeLor.RGreatEx.Utils.Services;
using SydeLor.RGreatEx.Utils.Visitors;

namespace SydeLor.RGreatEx.Resources.Microsoft
{
  public class StronglyTypedResourceCodeProvider : ResourceCodeProvider
  {
    private const string DesignerResourceNamePrefix = ">>";

    private static readonly HashSet<string> supportedTools = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

    /// <summary>
    /// Full method names, compared without case, that mark a literal in generated code as a
    /// resource key; being protected, they are visible to subclasses too.
    /// </summary>
    protected static readonly HashSet<string> ResourceAccessors = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

    /// <summary>
    /// Both sets are filled once, before the type is first used.
    /// </summary>
    static StronglyTypedResourceCodeProvider()
    {
      supportedTools.Add("ResXFileCodeGenerator");
      supportedTools.Add("GlobalResourceProxyGenerator");
      supportedTools.Add("VbMyResourcesResXFileCodeGenerator");

      ResourceAccessors.Add("System.Resources.ResourceManager.GetString");
      ResourceAccessors.Add("System.Resources.ResourceManager.GetObject");
      ResourceAccessors.Add("System.Resources.ResourceManager.GetStream");
    }

    public StronglyTypedResourceCodeProvider(ResourceProvider resourceProvider)
      : base(resourceProvider)
    {
    }

    public override bool CanGetCode(ResourceFile resourceFile)
    {
      // Null, an invalid file, or any custom tool outside the set gives false;
      // CanGetCodeForStrings adds no checks of its own.
      return ((resourceFile != null) && resourceFile.IsValid() && supportedTools.Contains(resourceFile.CustomTool));
    }

    public override bool CanGetCodeForStrings(ResourceFile file, params IExpression[] strings)
    {
      return CanGetCode(file);
    }

    public override object GetTypedAccessForResource(ResourceFile file, IExpression stringLiteral, string key, string value)
    {
      // The access expression comes from the ExpressionsService for the key alone; stringLiteral
      // and value are not used here.
      return base.ResourceProvider.ExpressionsService.GetResourcePropertyAccessExpression(file.ProjectFile.GetSolution(), file.ProjectFile, key);
    }

    public override void ReplaceStringLiteral(IExpression stringLiteral, IExpression expression)
    {
      Assertion.IsNotNull(stringLiteral, "stringLiteral");
      Assertion.IsNotNull(expression, "expression");

      StringLiteralService.GetInstance(stringLiteral).ReplaceStringLiteral(stringLiteral, expression);
    }

    public override IExpression CreateExpression(object typedAccess, ExpressionsService expressionsService)
    {
      Assertion.IsNotNull(expressionsService, "expressionsService");
      // The typed access object is passed as the argument for the $0 placeholder of the expression
      // template.
      return expressionsService.CreateExpression(base.ResourceProvider.Project.GetSolution(), "$0", typedAccess);
    }

    public override string VerifyResourceName(string name)
    {
      if (name == null)
      {
        return name;
      }

      // The builder returns a valid identifier for the language of GetCodeProvider's result, or
      // null when none can be made. Names starting with >> also give null, so >>button.Name yields
      // null even if the builder could fix it. A null name is returned unchanged.
      var verifyResourceName = StronglyTypedResourceBuilder.VerifyResourceName(name, GetCodeProvider());
      return ((verifyResourceName == null) || name.StartsWith(DesignerResourceNamePrefix)) ? null : verifyResourceName;
    }

    public override bool CanRename(IDeclaredElement declaredElement)
    {
      // Only static properties, as judged by the language service of the element, are renamable;
      // null or invalid elements fall back to the base rule.
      return ((declaredElement != null) && declaredElement.IsValid())
        ? ExpressionsService.GetInstance(declaredElement.Language).IsStaticProperty(declaredElement)
        : base.CanRename(declaredElement);
    }

    public override string GetResourceKey(IDeclaredElement declaredElement)
    {
      if (declaredElement != null)
      {
        // Searches each project file of the element for string literals inside the element's own
        // tree, which requires the element to be a tree node. The first literal tied to a
        // ResourceManager accessor is returned as the key, so a property body calling GetString
        // with Hello yields Hello. When none is found, the result is null.
        var stringLiteralSearcher = new StringLiteralSearcher(null, null, NullProgressIndicator.INSTANCE);
        var projectFiles = declaredElement.GetProjectFiles();
        var psiManager = PsiManager.GetInstance(declaredElement.GetManager().Solution);
        foreach (var projectFile in projectFiles)
        {
          stringLiteralSearcher.FindStringLiterals(psiManager.GetPsiFile(projectFile), (ITreeNode)declaredElement);
          foreach (var descriptor in stringLiteralSearcher.TextOccurences)
          {
            var expr = descriptor.Expression;
            if (expr != null)
            {
              var pair = StringLiteralService.GetInstance(expr).CreateMemberInfo(expr);
              if (pair.Second != null)
              {
                if((pair.Second.MemberKind == MemberKind.Method) && ResourceAccessors.Contains(pair.Second.FullName))
                  return StringLiteralService.GetInstance(expr).GetValueSafety(expr);
              }
            }
          }
        }
      }

      return null;
    }

    public override ICollection<IDeclaredElement> GetTypedAccessors(ResourceFile resourceFile, string resourceKey)
    {
      Assertion.IsNotNull(resourceFile, "resourceFile");
      Assertion.IsNotNull(resourceKey, "resourceKey");

      var solution = resourceFile.ProjectFile.GetSolution();
      var psiManager = PsiManager.GetInstance(solution);
      var documentManager = DocumentManager.GetInstance(solution);

      // Only the generated code file is searched: each literal equal to resourceKey and tied to a
      // ResourceManager accessor maps to the member declaration containing it. If no PSI is built
      // for that file, or nothing matches, the list is empty.
      var generatedFile = resourceFile.GetGeneratedCodeFile();
      var generatedDocument = documentManager.GetDocument(generatedFile);

      var accessors = new List<IDeclaredElement>();
      if (psiManager.ShouldBuildPSI(generatedFile))
      {
        var psiFile = psiManager.GetPsiFile(generatedDocument);
        if (psiFile != null)
        {
          var literals = StringLiteralSearcher.FindSame(resourceKey, null, generatedFile, NullProgressIndicator.INSTANCE);
          if (literals.Count > 0)
          {
            foreach (var descriptor in literals)
            {
              var expressionNode = descriptor.Expression;
              if (expressionNode != null)
              {
                var pair = StringLiteralService.GetInstance(expressionNode).CreateMemberInfo(expressionNode);
                if (pair.Second != null)
                {
                  if ((pair.Second.MemberKind == MemberKind.Method) && ResourceAccessors.Contains(pair.Second.FullName))
                  {
                    // The as cast gives null when the declaration is not a declared element, and
                    // CanRename then applies the base rule to null.
                    var accessor = expressionNode.GetContainingElement<ITypeMemberDeclaration>(false) as IDeclaredElement;
                    if (CanRename(accessor)) accessors.Add(accessor);
                  }
                }
              }
            }
          }
        }
      }

      return accessors;
    }

    public override string GetNewName(IDeclaredElement declaredElement, string newIdentifierName)
    {
      // The generated property takes the new identifier unchanged.
      return newIdentifierName;
    }

    public override bool IsAvailable(ResourceFile resourceFile, IProject codeProject)
    {
      Assertion.IsNotNull(resourceFile, "resourceFile");
      Assertion.IsNotNull(codeProject, "codeProject");

      var resourceProject = resourceFile.ProjectFile.GetProject();
      // The resource project itself qualifies; any other project qualifies only if it references
      // the resource project and the resource project makes its internals visible to it.
      if (Equals(resourceProject, codeProject))
      {
        return true;
      }

      if (codeProject.References(resourceProject) && PsiUtil.AreInternalsVisibleTo(resourceProject, codeProject))
        return true;

      return false;
    }
  }
}
