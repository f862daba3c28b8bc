/*
 * VB implementation of ContextActionService, registered for "VBASIC"; it reports the VB language
 * type and strips parentheses from VB expressions.
 */
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi.VB;
using JetBrains.ReSharper.Psi.VB.Tree;

namespace SydeLor.RGreatEx.Services.VB {
  [LanguageSpecificImplementation("VBASIC", typeof(ContextActionService))]
  class ContextActionServiceImpl : ContextActionService {

    public override PsiLanguageType LanguageType {
      get { return VBLanguageService.VBASIC; }
    }

    public override IExpression Deparenthesize(IExpression expression) {
      IVBExpression vbExpression = expression as IVBExpression;
      if (vbExpression != null) {
        // Unwraps nested parentheses: for ((x)) the loop steps to (x), then to x, and stops there;
        // a non-VB input or inner expression yields null.
        for (IParenthesizedExpression parenthesizedExpression = vbExpression as IParenthesizedExpression; parenthesizedExpression != null; parenthesizedExpression = vbExpression as IParenthesizedExpression)
          vbExpression = parenthesizedExpression.Expression as IVBExpression;
      }

      return vbExpression;
    }
    
  }
}
