/*
 * Daemon process that checks calls to methods with an annotated format parameter when the format
 * argument comes from a resource. It looks up the resource string behind that argument and
 * compares its placeholder count with the number of value arguments. A mismatch adds
 * InvalidResourceUsage. Otherwise, if that highlighting is enabled, UseMoreSafetyResourceAccessor
 * is added where a code provider reports a safer accessor. ProcessPSI sets the psiService and
 * resourceManager fields before walking the tree, and ProcessAfterInterior depends on them.
 */
using System;

using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.Util;

using SydeLor.RGreatEx.Services.PSI;
using SydeLor.RGreatEx.i18n;
using SydeLor.RGreatEx.Stages.Highlightings;
using SydeLor.RGreatEx.Utils;

namespace SydeLor.RGreatEx.Stages.ResourceUsage
{
  public class ResourceUsageStageProcess : DaemonStageProcessBase
  {
    /// <summary>
    /// Set for each file in ProcessPSI; null before the first file.
    /// </summary>
    private PsiService psiService;
    private Components.ResourceManager resourceManager;

    public ResourceUsageStageProcess(IDaemonProcess process)
      : base(process)
    {
    }

    protected override void ProcessPSI(IFile file)
    {
      if (file == null)
        throw new ArgumentNullException("file");

      try
      {
        psiService = PsiService.GetInstance(file);
        // Files in another language are not walked but are still marked fully rehighlighted by the
        // finally block.
        if (psiService.LanguageType == file.Language)
        {
          resourceManager = Components.ResourceManager.GetInstance(file.GetProject());
          file.ProcessDescendants(this);
        }
      }
      catch (Exception e)
      {
        Logger.LogExceptionSilently(e);
      }
      finally
      {
        FullyRehighlighted = true;
      }
    }

    public override void ProcessAfterInterior(IElement element)
    {
      var argumentsOwner = element as IArgumentsOwner;
      if (argumentsOwner != null)
      {
        IParametersOwner parametersOwner = psiService.GetParametersOwner(argumentsOwner);
        // Only methods are checked; constructors and indexers are skipped.
        if (parametersOwner != null && parametersOwner is IMethod)
        {
          ITypeElement type = parametersOwner.GetContainingType();
          if (type != null)
          {
            // The format parameter comes from code annotations; null means the method is not a
            // format method.
            IParameter formatParameter = CodeAnnotationsCache.GetInstance(parametersOwner.GetManager().Solution).GetStringFormatMethodParameter((IMethod) parametersOwner);
            if (formatParameter != null)
            {
              foreach (IArgument argument in argumentsOwner.Arguments)
              {
                if (IsFormatStringMethodArgument(argument, argumentsOwner, parametersOwner, formatParameter))
                {
                  IExpression argumentValue = psiService.GetArgumentValue(argument);
                  if (argumentValue != null)
                  {
                    ResourceFile resourceFile = resourceManager.FindResourceByUsage(argumentValue);
                    if (resourceFile != null)
                    {
                      foreach (ResourceProvider resourceProvider in resourceManager.ResourceProviders)
                      {
                        string resourceKey = resourceProvider.GetResourceKey(argumentValue);
                        if (resourceKey != null)
                        {
                          string value;
                          if (resourceFile.StringByKey.TryGetValue(resourceKey, out value))
                          {
                            int argsCount = value.GetFormatArgsCount();
                            // If the resource string has 2 placeholders and the call passes one
                            // value argument, the call is flagged. A string with no placeholders
                            // is never flagged.
                            if ((argsCount > 0) && (argsCount != GetArgsCount(argumentsOwner, parametersOwner, formatParameter)))
                              AddHighlighting(new InvalidResourceUsage(argumentValue));
                            else
                            {
                              if (DaemonStageBase.CanApplyHighlighting("UseMoreSafetyResourceAccessor", DaemonProcess))
                              {
                                foreach (ResourceCodeProvider provider in resourceProvider.CodeProviders)
                                {
                                  if (provider.CanBeMoreSafely(resourceFile, resourceKey, argumentValue))
                                  {
                                    AddHighlighting(new UseMoreSafetyResourceAccessor(argumentsOwner, argumentValue, resourceFile, resourceKey));
                                    // Stops after the first code provider for this resource
                                    // provider; other resource providers can still add their own
                                    // highlighting.
                                    break;
                                  }
                                }
                              }
                            }
                          }
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
    }

    private bool IsFormatStringMethodArgument(IArgument argument, IArgumentsOwner argumentsOwner, IParametersOwner parametersOwner, IDeclaredElement formatParameter)
    {
      // Matching is by parameter name, ignoring case.
      return formatParameter.ShortName.EqualsIgnoreCase(psiService.GetParameterName(argument, argumentsOwner, parametersOwner));
    }

    /// <summary>
    /// Counts the call's arguments other than those bound to the format parameter or to parameters
    /// named "format" or "provider" (any case). For Format(provider, "{0} {1}", a, b) the count is
    /// 2, to be compared with the placeholders in the resource string.
    /// </summary>
    private int GetArgsCount(IArgumentsOwner argumentsOwner, IParametersOwner parametersOwner, IDeclaredElement formatParameter)
    {
      var count = 0;
      foreach (IArgument argument in argumentsOwner.Arguments)
      {
        string parameterName = psiService.GetParameterName(argument, argumentsOwner, parametersOwner);
        if (string.Equals(parameterName, "format", StringComparison.OrdinalIgnoreCase) || string.Equals(parameterName, "provider", StringComparison.OrdinalIgnoreCase))
          continue;
        if (formatParameter.ShortName.EqualsIgnoreCase(parameterName))
          continue;

        count++;
      }

      return count;
    }
  }
}
