namespace DocumentReloader
{
    public partial class _Default
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form2;

        protected global::System.Web.UI.WebControls.ListBox lstTerritoryID;

        protected global::System.Web.UI.WebControls.ListBox lstProductID;

        protected global::System.Web.UI.WebControls.LinkButton LnkReload;

        protected global::System.Web.UI.WebControls.Label lblError;

        protected global::System.Web.UI.WebControls.HyperLink HyperLink1;
    }
}
