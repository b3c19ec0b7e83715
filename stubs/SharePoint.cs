// Stand-in for the parts of SharePoint Server that the web part and its editor call.
// SharePoint can't run here; these classes let the code run on the example host (see README).
using System;
using System.Web.UI.WebControls.WebParts;

namespace Microsoft.SharePoint
{
    public static class SPSecurity
    {
        public delegate void CodeToRunElevated();

        // There is no other account to raise the code to: it runs as the server process.
        public static void RunWithElevatedPrivileges(CodeToRunElevated secureCode)
        {
            secureCode();
        }
    }
}

namespace Microsoft.SharePoint.Administration
{
    public class SPFarm
    {
        public static readonly SPFarm Local = new SPFarm();

        // The build of a SharePoint Server 2019 farm.
        public readonly Version BuildVersion = new Version(16, 0, 10337, 12109);
    }
}

namespace Microsoft.SharePoint.WebControls
{
    // Placeholder: the sources import this namespace, and nothing the example host uses belongs in it.
}

namespace Microsoft.SharePoint.WebPartPages
{
    // A SharePoint page's web part manager.
    public class SPWebPartManager : WebPartManager
    {
    }
}
