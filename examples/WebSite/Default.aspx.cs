using System;
using System.Web.UI;

public partial class _Default : Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        string title = (string) GetGlobalResourceObject("Site", "Title");
        string missing = (string) GetGlobalResourceObject("Site", "Missing");
        string unknown = (string) GetGlobalResourceObject("Other", "Title");
        Title = title + missing + unknown;
    }
}
