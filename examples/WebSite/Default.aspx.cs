using System;
using System.Web.UI;

public partial class _Default : Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Reads the Title key from the global resource file Site for the current UI culture.
        string title = (string) GetGlobalResourceObject("Site", "Title");
        string missing = (string) GetGlobalResourceObject("Site", "Missing");
        string unknown = (string) GetGlobalResourceObject("Other", "Title");
        string header = (string) GetLocalResourceObject(title);
        string footer = (string) GetLocalResourceObject("Footer");
        Title = title + missing + unknown + header + footer;
    }
}
