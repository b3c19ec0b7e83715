// Stand-in for the ASP.NET Web Parts classes that Mono's System.Web lacks or leaves unfinished
// (no WebPartManager or WebPartDisplayMode; its WebPart keeps child controls where postbacks
// can't find them). Compiled into SelmeLio, these take the place of System.Web's (warning CS0436).
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace System.Web.UI.WebControls.WebParts
{
    public abstract class WebPart : Panel, INamingContainer
    {
        private string title;

        public string Title
        {
            get { return title ?? ""; }
            set { title = value; }
        }

        public bool Hidden { get; set; }

        public abstract EditorPartCollection CreateEditorParts();

        // No personalization store stands behind this host: the page holds the part's properties.
        protected void SetPersonalizationDirty()
        {
        }
    }

    public abstract class EditorPart : Panel, INamingContainer
    {
        public WebPart WebPartToEdit { get; set; }

        public abstract void SyncChanges();

        public abstract bool ApplyChanges();
    }

    public class EditorPartCollection : ReadOnlyCollectionBase
    {
        public EditorPartCollection(ICollection editorParts)
        {
            InnerList.AddRange(editorParts);
        }
    }

    public sealed class WebPartDisplayMode
    {
    }

    public class WebPartManager : Control
    {
        public static readonly WebPartDisplayMode EditDisplayMode = new WebPartDisplayMode();

        /// <summary>
        /// Starts as null here; ASP.NET's manager starts in browse mode and changes mode only
        /// through SetDisplayMode.
        /// </summary>
        public WebPartDisplayMode DisplayMode { get; set; }

        public static WebPartManager GetCurrentWebPartManager(Page page)
        {
            return page.Items[typeof(WebPartManager)] as WebPartManager;
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Page.Items[typeof(WebPartManager)] = this;
        }
    }
}
