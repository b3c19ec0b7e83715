<%@ Page Language="C#" %>
<%@ Import Namespace="System.Reflection" %>
<%@ Import Namespace="System.Web.UI.WebControls.WebParts" %>
<%@ Register TagPrefix="WebPartPages" Namespace="Microsoft.SharePoint.WebPartPages" Assembly="SelmeLio" %>
<%@ Register TagPrefix="SelmeLio" Namespace="SelmeLio" Assembly="SelmeLio" %>
<script runat="server">
    // The host's part of SharePoint: ?DisplayMode=Edit puts the page in edit mode, and
    // ?prop.NAME=VALUE sets the part's WebBrowsable property NAME, as the tool pane would.
    protected void Page_Init(object sender, EventArgs e)
    {
        if (Request.QueryString["DisplayMode"] == "Edit") m.DisplayMode = WebPartManager.EditDisplayMode;
        foreach (PropertyInfo property in g_3f2c9a61_5b7e_4d08_9c1a_7e6b2d4f8a10.GetType().GetProperties())
        {
            var browsable = (WebBrowsableAttribute)Attribute.GetCustomAttribute(property, typeof(WebBrowsableAttribute));
            string value = Request.QueryString["prop." + property.Name];
            if (browsable != null && browsable.Browsable && value != null)
            {
                property.SetValue(g_3f2c9a61_5b7e_4d08_9c1a_7e6b2d4f8a10, Convert.ChangeType(value, property.PropertyType), null);
            }
        }
    }

    // Hidden parts show only in edit mode.
    protected void Page_PreRenderComplete(object sender, EventArgs e)
    {
        g_3f2c9a61_5b7e_4d08_9c1a_7e6b2d4f8a10.Visible = !g_3f2c9a61_5b7e_4d08_9c1a_7e6b2d4f8a10.Hidden || m.DisplayMode == WebPartManager.EditDisplayMode;
    }
</script>
<!DOCTYPE html>
<html>
<head><title>AE Quick Poll</title></head>
<body>
<form id="aspnetForm" runat="server">
    <WebPartPages:SPWebPartManager ID="m" runat="server" />
    <%-- PollID as the part's saved personalization holds it after the first view --%>
    <SelmeLio:WelmeVan ID="g_3f2c9a61_5b7e_4d08_9c1a_7e6b2d4f8a10" runat="server" Title="AE Quick Poll" PollID="WelmeVan3f2c9a61_5b7e_4d"
        PollQuestion="Which colour do you like best?" PollAnswers="Red;Green;Blue" />
    <WebPartPages:ToolPane ID="tools" runat="server" />
</form>
</body>
</html>
