<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="_Default.aspx.cs" Inherits="QVAppOnDemand._Default" %>

<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>QlikView App On Demand</title>
</head>
<body>
    <form id="form1" runat="server">
        <div>
            <asp:Label ID="lblError" runat="server"></asp:Label>
        </div>
        <div>
            <asp:HyperLink ID="lnkOpen" runat="server" Visible="false"></asp:HyperLink>
        </div>
        <div>
            <asp:LinkButton runat="server" OnClick="LnkReload_Click">Reload</asp:LinkButton>
        </div>
    </form>
</body>
</html>
