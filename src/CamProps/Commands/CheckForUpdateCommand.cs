/*
 * Fetches a plain-text version number over HTTP, compares it with this program's
 * major.minor.revision version, and either offers to open the website through VisitWebsiteCommand
 * or reports that the program is up to date. The window's interactions are locked only while the
 * download runs. They are unlocked on both the success and the failure path before any dialog
 * appears. A download or parse failure is reported and ends the command.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Cyteno.CalriRex.Commands;
using Cyteno.CalriRex.Services;
using Cyteno.CamProps.Helpers;
using Cyteno.CamProps.Properties;
using Cyteno.CamProps.Services;

namespace Cyteno.CamProps.Commands;

/// <summary>
/// Reads the newest version, as plain text, from the UpdateCheckUrl setting and compares it with
/// this program's. A newer one is offered through the website.
/// </summary>
public class CheckForUpdateCommand : AsyncCommand
{
    private const string Title = "Check for update";

    private readonly IUserInteractionService _userInteractionService;
    private readonly IErrorReporter _errorReporter;
    private readonly VisitWebsiteCommand _visitWebsiteCommand;

    public CheckForUpdateCommand( IUserInteractionService userInteractionService, IErrorReporter errorReporter, VisitWebsiteCommand visitWebsiteCommand )
    {
        _userInteractionService = userInteractionService;
        _errorReporter = errorReporter;
        _visitWebsiteCommand = visitWebsiteCommand;
    }

    protected override async Task DoExecute()
    {
        var updateCheckUrl = Settings.Default.UpdateCheckUrl;
        Version newestVersion;
        // The lock comes before the try, and each way out of it below unlocks before a dialog is
        // shown, so the error or result dialog stays usable.
        _userInteractionService.Lock();
        try
        {
            using var httpClient = new HttpClient();
            // Trim drops surrounding whitespace such as a trailing newline, and Version.Parse
            // throws on text that is not a version, which lands in the catch.
            newestVersion = Version.Parse( ( await httpClient.GetStringAsync( updateCheckUrl ) ).Trim() );
        }
        catch ( Exception exception )
        {
            _userInteractionService.Unlock();
            await _errorReporter.ReportErrorAsync( Title, "The newest version could not be read from " + updateCheckUrl + ".", exception.GetMessage() );
            return;
        }
        _userInteractionService.Unlock();

        var currentVersion = VersionHelper.GetCurrentVersionAsMajorMinorRevision();
        // Compared as Version objects, so 1.10.0 counts as newer than 1.9.0.
        if ( newestVersion > Version.Parse( currentVersion ) )
        {
            if ( await _userInteractionService.ConfirmAsync( Title, "Version " + newestVersion + " is available. This is version " + currentVersion + ".", "Visit website" ) )
            {
                _visitWebsiteCommand.Execute();
            }
        }
        else
        {
            await _userInteractionService.ShowMessageAsync( Title, "CamProps " + currentVersion + " is up to date." );
        }
    }

    protected override bool DoCanExecute()
    {
        return true;
    }
}
