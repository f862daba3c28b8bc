<%@ Page Language="C#" CodeFile="Default.aspx.cs" Inherits="_Default" %>
<html>
<body>
  <form id="form1" runat="server">
    <asp:Label ID="lblTitle" runat="server" />
  </form>
</body>
</html>
