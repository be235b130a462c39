using System.Diagnostics;
using Cyteno.CalriRex.Commands;
using Cyteno.CamProps.Properties;

namespace Cyteno.CamProps.Commands;

/// <summary>
/// Opens the website of the WebsiteUrl setting in the browser.
/// </summary>
public class VisitWebsiteCommand : Command
{
    protected override void DoExecute()
    {
        using var browser = Process.Start( new ProcessStartInfo( Settings.Default.WebsiteUrl ) { UseShellExecute = true } );
    }

    protected override bool DoCanExecute()
    {
        return true;
    }
}
