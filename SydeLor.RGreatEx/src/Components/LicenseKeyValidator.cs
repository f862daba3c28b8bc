/*
 * Listens for packets from other machines and reacts when this copy holds a valid license and the
 * received package shows that license in use by another user. It then warns the user on the
 * primary UI dispatcher, drops the local license by entering null, and sends the received data
 * back to the sender.
 */
using JetBrains.Application;
using JetBrains.UI.Application;
using SydeLor.Licensing;
using SydeLor.RGreatEx.Resources;

namespace SydeLor.RGreatEx.Components {
  public class LicenseKeyValidator : LicenseKeyValidatorBase, IPortListener {
    public LicenseKeyValidator(LicenseManagerBase manager, string productName,
      string purchasePage)
      : base(manager, productName, purchasePage) {}

    #region IPortListener

    bool IPortListener.ContinueListening {
      get { return true; }
    }

    void IPortListener.OnBytesReceived(System.Net.IPEndPoint from, byte[] data) {
      // Packets this machine sent itself are ignored, so it never flags its own license as a
      // conflict.
      if (SocketManager.IsFromUs(from))
        return;

      var info = manager.LicenseInfo;

      if (info.IsValid) {
        NetwotkPackage other = GetPackage(data);
        NetwotkPackage package = CreatePackage();
        if (package.IsUsedByOther(other))
          JetBrains.Application.Shell.Instance.PrimaryDispatcher.Invoke("Show LicenseConflictForm", delegate {
            using (var form = new LicenseConflictForm(from.Address, other.UserName, productName, purchasePage)) {
              form.ShowDialog(UIApplicationShell.Instance.MainWindow);

              manager.EnterLicense(null, null);

              SocketManager.Instance.Send(from, data);
            }
          });
      }
    }

    #endregion
  }
}
