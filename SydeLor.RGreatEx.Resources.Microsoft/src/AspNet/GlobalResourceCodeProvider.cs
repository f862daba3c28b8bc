/*
 * Supplies code for resource files whose project is named App_GlobalResources, compared without
 * case, and turns a resource key into expression text of the form Resources.Class.Key.
 * GetTypedAccessForResource builds a private ResourceTypedAccess only when the literal and the
 * resource file share a root project. CreateExpression then parses that object's text through the
 * ExpressionsService, so the two calls work as a pair. Availability likewise depends only on
 * sharing a root project.
 */
using System.Collections.Generic;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.Shell.Progress;
using SydeLor.RGreatEx.Utils;
using SydeLor.RGreatEx.Utils.Services;

namespace SydeLor.RGreatEx.Resources.Microsoft.AspNet
{
  public class GlobalResourceCodeProvider : StronglyTypedResourceCodeProvider
  {
    public const string ResourceFolderName = "App_GlobalResources";

    public GlobalResourceCodeProvider(ResourceProvider resourceProvider)
      : base(resourceProvider)
    {
    }

    /// <summary>
    /// Null yields false; otherwise support depends only on the owning project's name, not on the
    /// custom tool check the base class makes.
    /// </summary>
    public override bool CanGetCode(ResourceFile resourceFile)
    {
      if (resourceFile == null)
      {
        return false;
      }

      return IsSupported(resourceFile.ProjectFile);
    }

    public override bool CanGetCodeForStrings(ResourceFile file, params IExpression[] strings)
    {
      if (!CanGetCode(file))
      {
        return false;
      }

      // Every expression must still be valid and belong to the same root project as the resource
      // file; an empty array leaves the result true once CanGetCode holds.
      var root = PsiUtil.GetRootProject(file.ProjectFile.GetProject());
      foreach (var tree in strings)
      {
        if (!tree.IsValid() || !Equals(PsiUtil.GetRootProject(tree.GetProject()), root))
          return false;
      }

      return true;
    }

    public override object GetTypedAccessForResource(ResourceFile file, IExpression stringLiteral, string key, string value)
    {
      // The class name is the file name with any culture part removed and the property is the key,
      // both passed through VerifyResourceName; for class Strings and key Hello the text becomes
      // Resources.Strings.Hello. An invalid literal or one in another root project gives null.
      if (stringLiteral.IsValid() && Equals(PsiUtil.GetRootProject(stringLiteral.GetProject()), PsiUtil.GetRootProject(file.ProjectFile.GetProject())))
        return new ResourceTypedAccess(VerifyResourceName(GetFileNameWithoutCultureName(file)), VerifyResourceName(key));

      return null;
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
      var resourceTypedAccess = typedAccess as ResourceTypedAccess;
      // Anything other than a ResourceTypedAccess, including the null that
      // GetTypedAccessForResource can return, cancels the operation by throwing
      // ProcessCancelledException.
      if (resourceTypedAccess == null)
        throw new ProcessCancelledException();
      return expressionsService.CreateExpression(base.ResourceProvider.Project.GetSolution(), resourceTypedAccess.ToString());
    }

    public override bool IsAvailable(ResourceFile resourceFile, IProject codeProject)
    {
      Assertion.IsNotNull(resourceFile, "resourceFile");
      Assertion.IsNotNull(codeProject, "codeProject");
      var project = resourceFile.ProjectFile.GetProject();

      // Unlike the base class, no project reference or InternalsVisibleTo check is made; sharing a
      // root project is enough.
      return Equals(PsiUtil.GetRootProject(project), PsiUtil.GetRootProject(codeProject));
    }

    /// <summary>
    /// This and the next two overrides hand key lookup, accessor search and rename checks to NULL
    /// rather than to the generated code search the base class performs.
    /// </summary>
    public override string GetResourceKey(IDeclaredElement declaredElement)
    {
      return NULL.GetResourceKey(declaredElement);
    }

    public override ICollection<IDeclaredElement> GetTypedAccessors(ResourceFile resourceFile, string resourceKey)
    {
      return NULL.GetTypedAccessors(resourceFile, resourceKey);
    }

    public override bool CanRename(IDeclaredElement declaredElement)
    {
      return NULL.CanRename(declaredElement);
    }

    public static bool IsSupported(IProjectFile file)
    {
      // The file must still be valid, and the name compared is that of the project owning the
      // file.
      if (file.IsValid && StringUtil.EqualsIgnoreCase(ResourceFolderName, file.GetProject().Name))
        return true;
      return false;
    }

    #region Implementation
    /// <summary>
    /// Carries the class and property names from GetTypedAccessForResource; its ToString text is
    /// what CreateExpression parses into code.
    /// </summary>
    private class ResourceTypedAccess
    {
      private const string ResxBuildProviderAccessorFormat = "Resources.{0}.{1}";

      private readonly string className;
      private readonly string propertyName;

      public ResourceTypedAccess(string className, string propertyName)
      {
        this.className = className;
        this.propertyName = propertyName;
      }

      public override string ToString()
      {
        return string.Format(ResxBuildProviderAccessorFormat, this.className, this.propertyName);
      }
    }
    #endregion Implementation
  }
}
