using System.Threading.Tasks;
using Cyteno.CalriRex.Commands;
using Cyteno.CamProps.Helpers;
using Cyteno.CamProps.Properties;
using Cyteno.CamProps.Services;
using Cyteno.CamProps.Windows;

namespace Cyteno.CamProps.Commands;

/// <summary>
/// Lets the user switch logging on or off and choose its folder. On OK the settings and the logger
/// both take the new values.
/// </summary>
public class ShowLoggingDialogCommand : AsyncCommand
{
    private readonly IModalDialogService _modalDialogService;

    public ShowLoggingDialogCommand( IModalDialogService modalDialogService )
    {
        _modalDialogService = modalDialogService;
    }

    protected override async Task DoExecute()
    {
        var dialog = new LoggingDialog { IsLoggingEnabled = Settings.Default.LoggingEnabled, LoggingDirectory = Settings.Default.LoggingDirectory };
        if ( !await _modalDialogService.ShowDialogAsync( dialog ) )
            return;

        Settings.Default.LoggingEnabled = dialog.IsLoggingEnabled;
        Settings.Default.LoggingDirectory = dialog.LoggingDirectory;
        Logger.IsLoggingEnabled = dialog.IsLoggingEnabled;
        Logger.LoggingDirectory = dialog.LoggingDirectory;
    }

    protected override bool DoCanExecute()
    {
        return true;
    }
}
