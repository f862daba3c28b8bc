/*
 * Decides which resource files this strongly typed provider generates code for, and how resource
 * names become identifiers. CanGetCode accepts a valid file only when its custom tool matches one
 * of two names, compared ignoring case. IsAvailable also opens shared-tool files to projects that
 * reference the file's project. The name and rename checks consult ResxGenerator.NameIsUsed so
 * that new names do not clash with names the generator already uses.
 */
using System.CodeDom;
using System.CodeDom.Compiler;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using SydeLor.RGreatEx.Utils;

namespace SydeLor.RGreatEx.Resources.Microsoft.SafeResx
{
    public class SafeResxResourceCodeProvider : StronglyTypedResourceCodeProvider
    {
        private const string SharedSafeResx = "SharedSafeResx";
        private const string PrivateSafeResx = "PrivateSafeResx";

        public SafeResxResourceCodeProvider(ResourceProvider resourceProvider) : base(resourceProvider)
        {

        }

        public override bool CanGetCode(ResourceFile resourceFile)
        {
            return resourceFile != null && resourceFile.IsValid() 
                && (StringUtil.EqualsIgnoreCase(SharedSafeResx, resourceFile.CustomTool) || StringUtil.EqualsIgnoreCase(PrivateSafeResx, resourceFile.CustomTool));
        }

        public override string VerifyResourceName(string name)
        {
            if (name != null)
            {
                // Turns the name into a valid identifier for this code provider, then rejects it
                // with null if the generator already uses it.
                var ident = SydeLor.VS.Extensions.CodeDomUtil.VerifyIdentifier(GetCodeProvider(), name);
                return ResxGenerator.NameIsUsed(ident) ? null : ident;
            }
            return name;
        }

        public override bool CanRename(IDeclaredElement declaredElement)
        {
            if (declaredElement != null && declaredElement.IsValid())
            {
                var type = declaredElement.GetContainingType();
                // With a containing type, the clash check is scoped to that type's short name;
                // otherwise only the bare element name is checked.
                return type != null ? !ResxGenerator.NameIsUsed(declaredElement.ShortName, type.ShortName) : !ResxGenerator.NameIsUsed(declaredElement.ShortName);
            }
            return base.CanRename(declaredElement);
        }

        public override string GetNewName(IDeclaredElement declaredElement, string newIdentifierName)
        {
            // Methods get a Format suffix, so renaming to Greeting yields GreetingFormat; all
            // other elements use base naming.
            return declaredElement is IMethod ? string.Format("{0}Format", newIdentifierName) : base.GetNewName(declaredElement, newIdentifierName);
        }

        public override bool IsAvailable(ResourceFile resourceFile, IProject codeProject)
        {
            Assertion.IsNotNull(resourceFile, "resourceFile");
            Assertion.IsNotNull(codeProject, "codeProject");

            var project = resourceFile.ProjectFile.GetProject();
            // A shared-tool file serves any project that references the file's project; other
            // files fall back to the base rules.
            if (codeProject.References(project) && StringUtil.EqualsIgnoreCase(SharedSafeResx, resourceFile.CustomTool)) return true;

            return base.IsAvailable(resourceFile, codeProject);
        }

    }
}
