/*
 * Works out whether an argument passed to a parameters owner belongs to a member that
 * LocalizableManager marks non-localizable. For members marked as skipped, the check moves outward
 * to the containing expression. The shared visited set stops the same owner from being examined
 * twice, so chains of wrappers cannot recurse forever.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.CSharp.Tree;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.Util;
using SydeLor.Annotations;
using SydeLor.RGreatEx.Components;
using SydeLor.RGreatEx.Services.PSI;

#endregion

namespace SydeLor.RGreatEx.Services
{
    internal class PsiServiceImplBase : PsiService
    {
        #region Methods

        protected override Pair<string, MemberInfo> GetNonLocalizableElement([NotNull] IArgument argument, [NotNull] IArgumentsOwner argumentsOwner, [CanBeNull] IParametersOwner parametersOwner, bool create, [NotNull] HashSet<IParametersOwner> visited)
        {
            if (argument == null) throw new ArgumentNullException("argument");
            if (argumentsOwner == null) throw new ArgumentNullException("argumentsOwner");
            if (visited == null) throw new ArgumentNullException("visited");

            if (parametersOwner != null && !visited.Contains(parametersOwner))
            {
                // The owner is recorded before any lookup, so a later recursive call that reaches
                // the same owner falls through to Empty.
                visited.Add(parametersOwner);
                var localizableManager = LocalizableManager.GetInstanse(argument.GetProject().GetSolution());
                var info = CreateMemberInfo(argument, argumentsOwner, parametersOwner);
                if (localizableManager.IsNonLocalizable(info.Second)) return info;
                // The containing expression is passed on with the same visited set and create
                // flag.
                if (localizableManager.IsSkipped(info.Second)) return GetNonLocalizableMemberInfo(argument.GetContainingElement<IExpression>(false), create, visited);
            }
            // Empty is also reached when the member is neither non-localizable nor skipped.
            return Empty;
        }

        #endregion
    }
}
