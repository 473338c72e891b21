<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="DocumentReloader._Default" %>

<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>Document Reloader</title>
</head>
<body>
    <form id="form2" runat="server">
        <div>
            Territory<br />
            <asp:ListBox ID="lstTerritoryID" runat="server" SelectionMode="Multiple" Rows="10"></asp:ListBox>
        </div>
        <div>
            Product<br />
            <asp:ListBox ID="lstProductID" runat="server" SelectionMode="Multiple" Rows="10"></asp:ListBox>
        </div>
        <div>
            <asp:LinkButton ID="LnkReload" runat="server" OnClick="LnkReload_Click">On Demand Reload</asp:LinkButton>
        </div>
        <div>
            <asp:Label ID="lblError" runat="server"></asp:Label>
        </div>
        <div>
            <asp:HyperLink ID="HyperLink1" runat="server"></asp:HyperLink>
        </div>
    </form>
</body>
</html>
