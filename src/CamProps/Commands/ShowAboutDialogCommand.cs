/*
 * Shows the about dialog modally with this program's major.minor.revision version and the command
 * that opens the website. The returned task is the dialog service's, so awaiting the command waits
 * until the dialog closes.
 */
using System.Threading.Tasks;
using Cyteno.CalriRex.Commands;
using Cyteno.CamProps.Helpers;
using Cyteno.CamProps.Services;
using Cyteno.CamProps.Windows;

namespace Cyteno.CamProps.Commands;

public class ShowAboutDialogCommand : AsyncCommand
{
    private readonly IModalDialogService _modalDialogService;
    private readonly VisitWebsiteCommand _visitWebsiteCommand;

    public ShowAboutDialogCommand( IModalDialogService modalDialogService, VisitWebsiteCommand visitWebsiteCommand )
    {
        _modalDialogService = modalDialogService;
        _visitWebsiteCommand = visitWebsiteCommand;
    }

    protected override Task DoExecute()
    {
        return _modalDialogService.ShowDialogAsync( new AboutDialog { VersionInfo = VersionHelper.GetCurrentVersionAsMajorMinorRevision(), VisitWebsiteCommand = _visitWebsiteCommand } );
    }

    protected override bool DoCanExecute()
    {
        return true;
    }
}
