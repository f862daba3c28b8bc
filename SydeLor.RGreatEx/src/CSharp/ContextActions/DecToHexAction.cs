using System;
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.ReSharper.Intentions;
using JetBrains.ReSharper.Intentions.CSharp.ContextActions;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.CSharp;
using JetBrains.ReSharper.Psi.CSharp.Tree;
using JetBrains.ReSharper.Psi.ExtensionsAPI;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.Util;

namespace SydeLor.RGreatEx.CSharp.ContextActions {
  [ContextAction(Group = "C#", Name = "Convert to hex",
    Description = "Converts numeric value from decimal to hexadecimal.", Priority = 15)]
  internal class DecToHexAction : OneItemContextAction {
    public DecToHexAction(ICSharpContextActionDataProvider provider)
      : base(provider) {
    }

    /// <summary>
    /// Filled in IsAvailableInternal rather than the constructor, and the base CreateExpression
    /// reads it, so an instance must pass the availability check before it executes. Adding a type
    /// already present leaves the set unchanged.
    /// </summary>
    protected readonly HashSet<IType> supportedTypes = new HashSet<IType>();

    public override string Text {
      get { return "Convert to hex"; }
    }

    protected override bool IsAvailableInternal() {
      if(Provider.Project != null) {
        using(ReadLockCookie.Create()) {
          var literal = GetSelectedExpression();
          if(literal != null && literal.IsConstantValue()) {
            var constantValue = literal.ConstantValue;

            // Constants that failed to evaluate, or that have no type, are never offered.
            if(!constantValue.IsBadValue() && constantValue.Type != null) {
              IPsiModule module = PsiModuleManager.GetInstance(Provider.Solution).GetPrimaryPsiModule(Provider.Project);
              if(module != null) {
                PredefinedType predefinedType = PredefinedType.GetInstance(module);
                supportedTypes.Add(predefinedType.Sbyte);
                supportedTypes.Add(predefinedType.Byte);

                supportedTypes.Add(predefinedType.Short);
                supportedTypes.Add(predefinedType.Ushort);

                supportedTypes.Add(predefinedType.Int);
                supportedTypes.Add(predefinedType.Uint);

                supportedTypes.Add(predefinedType.Long);
                supportedTypes.Add(predefinedType.Ulong);
              }

              // IFormattable is required because ToHex hands the value to string.Format with the
              // "x" specifier. The action is offered when the text is not yet in the target form:
              // "255" lacks "0x", so "Convert to hex" appears.
              if(supportedTypes.Contains(constantValue.Type) && constantValue.Value is IFormattable) {
                return !IsValidText(literal.GetText());
              }
            }
          }
        }
      }

      return false;
    }

    protected override void ExecuteInternal() {
      using(ReadLockCookie.Create()) {
        IExpression literal = GetSelectedExpression();
        if(literal != null) {
          var constantValue = literal.ConstantValue;
          var newExpression = CreateExpression(constantValue);
          // Passing the same node as first and last replaces exactly that one literal with the new
          // expression.
          if(newExpression != null)
            LowLevelModificationUtil.ReplaceChildRange(literal.ToTreeNode(), literal.ToTreeNode(), new ITreeNode[] { newExpression.ToTreeNode() });
        }
      }
    }

    protected virtual IExpression CreateExpression(ConstantValue2 constantValue) {
      try {
        // Example: int 255 becomes "0xff", and ulong 255 becomes "0xffUL".
        if(supportedTypes.Contains(constantValue.Type))
          return Provider.ElementFactory.CreateExpression(ToHex((IFormattable)constantValue.Value));
      } catch(Exception exception) {
        // A failure is logged and null is returned, so ExecuteInternal leaves the tree as it was.
        Logger.LogExceptionSilently(exception);
      }
      return null;
    }

    protected IExpression GetSelectedExpression() {
      return Provider.GetSelectedElement<ILiteralExpression>(true, true);
    }

    protected virtual bool IsValidText(string text) {
      // The prefix test ignores case, so "0X1F" also counts as hexadecimal.
      return !string.IsNullOrEmpty(text) && text.StartsWith("0x", StringComparison.OrdinalIgnoreCase);
    }

    private static string ToHex(IFormattable value) {
      // "x" gives lowercase digits with no padding, for example 4096 gives "0x1000".
      return string.Format("0x{0:x}", value) + GetSuffix(value);
    }

    protected static string GetSuffix(object value) {
      // The suffix keeps the rewritten literal's type: uint 10 gives "U", long gives "L". Short,
      // byte and int values get no suffix.
      if(value is ulong) return "UL";
      if(value is long) return "L";
      if(value is uint) return "U";
      return string.Empty;
    }
  }

  [ContextAction(Group = "C#", Name = "Convert to dec",
    Description = "Converts numeric value from hexadecimal to decimal.", Priority = 15)]
  internal class HexToDecAction : DecToHexAction {
    public HexToDecAction(ICSharpContextActionDataProvider provider) : base(provider) {
    }

    public override string Text {
      get { return "Convert to dec"; }
    }

    protected override bool IsValidText(string text) {
      return !string.IsNullOrEmpty(text) && !text.StartsWith("0x", StringComparison.OrdinalIgnoreCase);
    }

    protected override IExpression CreateExpression(ConstantValue2 constantValue) {
      // Unlike the base version, this has no supportedTypes check and no exception handling.
      // Example: 0x1FUL has value 31 as ulong and becomes "31UL".
      return Provider.ElementFactory.CreateExpression(constantValue.Value.ToString() + GetSuffix(constantValue.Value));
    }
  }
}
