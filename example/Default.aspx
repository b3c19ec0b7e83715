<%@ Page Language="C#" %>
<%@ Register TagPrefix="WebPartPages" Namespace="Microsoft.SharePoint.WebPartPages" Assembly="SelmeLio" %>
<%@ Register TagPrefix="SelmeLio" Namespace="SelmeLio" Assembly="SelmeLio" %>
<!DOCTYPE html>
<html>
<head><title>AE Quick Poll</title></head>
<body>
<form id="aspnetForm" runat="server">
    <WebPartPages:SPWebPartManager ID="m" runat="server" />
    <SelmeLio:WelmeVan ID="g_3f2c9a61_5b7e_4d08_9c1a_7e6b2d4f8a10" runat="server" Title="AE Quick Poll"
        PollQuestion="Which colour do you like best?" PollAnswers="Red;Green;Blue" />
</form>
</body>
</html>
