/*
 * Shell-wide license component that supplies its product settings (registry path, password, public
 * key, trial length and release date) to a licensing base class. It also takes part in a multicast
 * exchange through a validator. Init builds the validator, registers it as a port listener and
 * sends one package. Entering a valid license sends another package, and Dispose removes the
 * listener. Init and Dispose log any exception silently instead of throwing it.
 */
using System;

using JetBrains.Application;
using JetBrains.ComponentModel;
using JetBrains.Threading;
using JetBrains.UI.Application;
using JetBrains.Util;

using SydeLor.Annotations;
using SydeLor.Licensing;

namespace SydeLor.RGreatEx.Components
{
  [ShellComponentImplementation]
  [ShellComponentInterface(ProgramConfigurations.ALL)]
  public class LicenseManager : LicenseManagerBase, IShellComponent
  {
    /// <summary>
    /// Created in Init and cleared in Dispose; OnEnterValidLicense dereferences it, so it relies on
    /// Init having succeeded.
    /// </summary>
    private LicenseKeyValidator validator;

    [NotNull]
    public static LicenseManager Instance
    {
      get
      {
        return Shell.Instance.GetComponent<LicenseManager>();
      }
    }

    public override string RegKey
    {
      get
      {
        // Formats to Software\SydeLor\RGreatEx\1.0.
        return string.Format(@"Software\SydeLor\{0}\{1}", "RGreatEx", "1.0");
      }
    }

    protected override string Password
    {
      get
      {
        return "LICENSE_PASSWORD";
      }
    }

    protected override string PublicKey
    {
      get
      {
        return
          @"<RSAKeyValue><Modulus>vw+x44zYYZrPgn+0KAJHvi8ykuRm7voe6E1xKO1EMyVDIj7tahz41R6QwfCAe9mGEHCyFuZx3fBtkLFhSXMournIsDGnWPjb7wj1KdwnHaYCFDURqP+MitYAX3+RH0TczN1kOXc2MPlZOhpVmGeXgy2BBT+qDFKJPi/R11psDfE=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
      }
    }

    protected override int TrialPeriod
    {
      get
      {
        // Thirty times three, so 90 days.
        return 30*3;
      }
    }

    protected override DateTime ReleaseDate
    {
      get
      {
        return ReleaseDateAttribute.GetValue(typeof (LicenseManager).Assembly);
      }
    }

    protected override void OnEnterValidLicense()
    {
      SocketManager.Instance.Send(validator.CreatePackage().ToBytes());
    }

    protected override void ShowRegistrationForm()
    {
      // Runs on the primary dispatcher. The form is parented to the main window and disposed when
      // the dialog closes.
      Shell.Instance.PrimaryDispatcher.Invoke("Show RegisterForm", delegate
      {
        using (var form = new RegisterForm(ProductLicense.Instance))
          form.ShowDialog(UIApplicationShell.Instance.MainWindow);
      });
    }

    public void Init()
    {
      try
      {
        validator = new LicenseKeyValidator(this, "RGreatEx", "http://shop.example/Purchase/default.aspx");
        // The validator must be listening before the first package is sent, so the order of these
        // two calls matters.
        SocketManager.Instance.AddPortListener(validator, SocketManager.MULTICAST_ADDRESS, SocketManager.MULTICAST_PORTS);
        SocketManager.Instance.Send(validator.CreatePackage().ToBytes());
      }
      catch (Exception e)
      {
        Logger.LogExceptionSilently(e);
      }
    }

    public void Dispose()
    {
      try
      {
        SocketManager.Instance.RemovePortListener(validator);
        validator = null;
      }
      catch (Exception e)
      {
        Logger.LogExceptionSilently(e);
      }
    }
  }
}
