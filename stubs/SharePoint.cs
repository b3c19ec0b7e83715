// Stand-in for the parts of SharePoint Server that the web part and its editor call.
// SharePoint can't run here; these classes let the code run on the example host (see README).
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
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
        /// <summary>
        /// SPFarm.Local is a fixed object here, while SharePoint's reads the farm the server is
        /// joined to.
        /// </summary>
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

    // The tool pane: in edit mode it shows the editors of the web parts beside it.
    public class ToolPane : Panel
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (WebPartManager.GetCurrentWebPartManager(Page).DisplayMode != WebPartManager.EditDisplayMode) return;
            foreach (Control control in Parent.Controls)
            {
                WebPart part = control as WebPart;
                if (part == null) continue;
                foreach (EditorPart editor in part.CreateEditorParts())
                {
                    editor.WebPartToEdit = part;
                    Controls.Add(editor);
                }
            }
        }
    }
}
