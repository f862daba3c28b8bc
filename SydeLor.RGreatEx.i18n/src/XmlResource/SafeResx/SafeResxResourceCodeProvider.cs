/*
 * Rewrites string.Format calls whose format argument is a resource into calls of a generated
 * resource method, and controls naming and renaming of generated members. IsSafelyAccessor decides
 * each case. GetSafelyAccessor returns the first accessor that qualifies. CanBeMoreSafely uses it
 * as a test, and the collection overload of UseResourceAccessor uses it to choose the accessor
 * before rewriting. When nothing qualifies, or the rewrite can't be built, the base provider
 * handles the call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using SydeLor.Annotations;
using SydeLor.RGreatEx.Services.PSI;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.Utils.CodeDomUtil;
using SydeLor.RGreatEx.i18n.XmlResource;

namespace SydeLor.RGreatEx.i18n.XmlResource.SafeResx {
    public class SafeResxResourceCodeProvider : ResxStronglyTypedCodeProvider {
        public SafeResxResourceCodeProvider([NotNull] ResourceProvider resourceProvider) : base(resourceProvider) {
            // Only SharedSafeResx stays public; SupportedTools is rebuilt as PrivateSafeResx plus
            // the public tools, so the union must follow the PublicTools reset.
            PublicTools.Clear();
            PublicTools.Add("SharedSafeResx");
            SupportedTools.Clear();
            SupportedTools.Add("PrivateSafeResx");
            SupportedTools.UnionWith(PublicTools);
        }

        [CanBeNull]
        public override string VerifyResourceName([CanBeNull] string name) {
            if (name != null) {
                // The name is made a valid identifier; one the generator already uses is rejected
                // with null, and a null name passes through as null.
                var validName = CodeDomProviderEx.VerifyIdentifier(GetCodeProvider(), name);

                if (ResxGenerator.Names.IsUsed(validName))
                    return null;

                return validName;
            }

            return name;
        }

        public override bool CanRename(IDeclaredElement declaredElement) {
            if (declaredElement != null && declaredElement.IsValid()) {
                // A member of a type is checked by its short name within that type's short name,
                // otherwise by its short name alone; null or invalid elements defer to the base.
                var declaredType = declaredElement.GetContainingType();

                if (declaredType != null)
                    return !ResxGenerator.Names.IsUsed(declaredElement.ShortName, declaredType.ShortName);
                return !ResxGenerator.Names.IsUsed(declaredElement.ShortName);
            }

            return base.CanRename(declaredElement);
        }

        public override string GetNewName(IDeclaredElement element, string newIdentifierName) {
            // Methods get a Format suffix, so renaming one to Greeting yields GreetingFormat.
            if (element is IMethod)
                return string.Format("{0}Format", newIdentifierName);

            return base.GetNewName(element, newIdentifierName);
        }

        public override IExpression UseResourceAccessor(ResourceAccessor accessor, IExpression expression) {
            if (this.IsSafelyAccessor(accessor, expression)) {
                var psiService = PsiService.GetInstance(expression);
                var argument = psiService.GetArgument(expression);
                var argumentList = psiService.GetArgumentList(argument);
                var parametersOwner = psiService.GetParametersOwner(argumentList);

                if (argumentList != null) {
                    var valueParameters = new ArrayList(argumentList.Arguments.Count);

                    // Slot 0 holds the accessor for $0, and kept arguments follow in order, so
                    // list position n always matches placeholder $n.
                    valueParameters.Add(accessor.Accessor);

                    var stringBuilder = new StringBuilder("$0(");

                    var index = 1;

                    foreach (IArgument arg in argumentList.Arguments) {
                        var parameterName = this.ResourceProvider.PsiService.GetParameterName(
                            arg, argumentList, parametersOwner);

                        // The format and provider arguments are dropped. For
                        // String.Format(Resources.Hello, name, count) the template becomes $0($1,
                        // $2), filled with the accessor, name and count.
                        if (parameterName == "format" || parameterName == "provider")
                            continue;

                        if (index == 1)
                            stringBuilder.AppendFormat("${0}", index++);
                        else
                            stringBuilder.AppendFormat(", ${0}", index++);
                        valueParameters.Add(arg);
                    }

                    stringBuilder.Append(')');

                    var newExpression = ResourceProvider.PsiService.CreateExpression(
                        expression.GetPsiModule(), stringBuilder.ToString(), valueParameters.ToArray());

                    // The new call replaces the argument list's node; if it can't be built, the
                    // base rewrite runs instead.
                    if (newExpression != null)
                        return ReplaceElement(argumentList.ToTreeNode(), newExpression.ToTreeNode());
                }
            }

            return base.UseResourceAccessor(accessor, expression);
        }

        public override IExpression UseResourceAccessor(ICollection<ResourceAccessor> resourceAccessors, IExpression expression) {
            // Collection order decides which qualifying accessor wins.
            var safelyAccessor = GetSafelyAccessor(resourceAccessors, expression);

            if (safelyAccessor != null)
                return this.UseResourceAccessor(safelyAccessor, expression);

            return base.UseResourceAccessor(resourceAccessors, expression);
        }

        public override bool CanBeMoreSafely(ResourceFile resourceFile, string resourceKey, IExpression usage) {
            if (resourceFile == null) throw new ArgumentNullException("resourceFile");
            // An empty key is rejected too, with the same exception type.
            if (String.IsNullOrEmpty(resourceKey)) throw new ArgumentNullException("resourceKey");

            var resourceAccessors = GetResourceAccessors(resourceFile, resourceKey);

            return !(GetSafelyAccessor(resourceAccessors, usage) == null);
        }

        private ResourceAccessor GetSafelyAccessor(IEnumerable<ResourceAccessor> resourceAccessors, IExpression usage) {
            foreach (var resourceAccessor in resourceAccessors) {
                if (IsSafelyAccessor(resourceAccessor, usage))
                    return resourceAccessor;
            }

            // Null when nothing qualifies, including an empty sequence.
            return null;
        }

        private bool IsSafelyAccessor(ResourceAccessor resourceAccessor, IExpression usage) {

            // Only method accessors qualify, since the rewrite calls the accessor with the
            // remaining arguments.
            if (resourceAccessor.Accessor is IMethod) {
                var psiService = PsiService.GetInstance(usage);

                var argument = psiService.GetArgument(usage);
                var argumentList = psiService.GetArgumentList(argument);
                var parametersOwner = psiService.GetParametersOwner(argumentList);

                if (parametersOwner != null) {
                    var declaredType = parametersOwner.GetContainingType();

                    if (declaredType != null) {
                        // The containing type's CLR name joined with the member's short name must
                        // equal System.String.Format exactly, so every Format overload matches but
                        // other formatting methods don't.
                        var methodName = string.Format("{0}.{1}", declaredType.CLRName, parametersOwner.ShortName);

                        if (methodName == "System.String.Format") {
                            var parametrName = this.ResourceProvider.PsiService.GetParameterName(
                                argument, argumentList, parametersOwner);
                            // The resource must be bound to the parameter named format; one passed
                            // among the values isn't rewritten.
                            if (parametrName == "format")
                                return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}
