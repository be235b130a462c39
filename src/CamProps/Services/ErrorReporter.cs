using System;
using System.Threading.Tasks;
using Cyteno.CalriRex.Services;
using Cyteno.CamProps.Helpers;

namespace Cyteno.CamProps.Services;

/// <summary>
/// Logs an error, then shows its title, message and details to the user.
/// </summary>
public class ErrorReporter : IErrorReporter
{
    private readonly IUserInteractionService _userInteractionService;

    public ErrorReporter( IUserInteractionService userInteractionService )
    {
        _userInteractionService = userInteractionService;
    }

    public async Task ReportErrorAsync( string title, string message, string details )
    {
        _ = Logger.Log( title + ": " + message + " " + details );
        await _userInteractionService.ShowMessageAsync( title, message + Environment.NewLine + Environment.NewLine + details );
    }
}
