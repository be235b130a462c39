/*
 * Lets the user pick an existing backup file, parses it with the same type converter that
 * BackupSettingsCommand writes with, and hands the result to VideoDeviceConfigurationService to
 * replace every camera's sets. Reading and parsing finish before anything is replaced. A file that
 * cannot be read or parsed is reported and leaves the current sets untouched.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Cyteno.CalriRex.Commands;
using Cyteno.CalriRex.Services;
using Cyteno.CamProps.Configuration;
using Cyteno.CamProps.Helpers;
using Cyteno.CamProps.Services;
using Cyteno.CamProps.ViewModels;

namespace Cyteno.CamProps.Commands;

/// <summary>
/// Replaces every camera's sets with those of a backup file.
/// </summary>
public class RestoreSettingsCommand : AsyncCommand
{
    private readonly IUserInteractionService _userInteractionService;
    private readonly VideoDeviceConfigurationService _videoDeviceConfigurationService;
    private readonly IFileAccess _fileAccess;
    private readonly IErrorReporter _errorReporter;

    public RestoreSettingsCommand( IUserInteractionService userInteractionService, VideoDeviceConfigurationService videoDeviceConfigurationService, IFileAccess fileAccess, IErrorReporter errorReporter )
    {
        _userInteractionService = userInteractionService;
        _videoDeviceConfigurationService = videoDeviceConfigurationService;
        _fileAccess = fileAccess;
        _errorReporter = errorReporter;
    }

    protected override async Task DoExecute()
    {
        // Passing true requires an existing file, which makes the dialog an open dialog.
        var filePath = await _userInteractionService.GetFilePathAsync( "Restore settings", true, BackupSettingsCommand.FileFilter );
        if ( filePath == null )
            return;

        VideoDevicesConfigurationData configurationData;
        try
        {
            var converter = TypeDescriptor.GetConverter( typeof( VideoDevicesConfigurationData ) );
            // The JSON text "null" deserializes to null, and the throw turns that into an error
            // the catch reports like any other bad file.
            configurationData = (VideoDevicesConfigurationData?) converter.ConvertFromInvariantString( _fileAccess.ReadAllText( filePath ) )
                                ?? throw new FormatException( "The file holds no settings." );
        }
        catch ( Exception exception )
        {
            await _errorReporter.ReportErrorAsync( "Restore settings", "The settings could not be read from " + filePath + ".", exception.GetMessage() );
            return;
        }

        // Outside the try, so only read and parse errors are reported here.
        _videoDeviceConfigurationService.SetConfigurationData( configurationData );
    }

    protected override bool DoCanExecute()
    {
        return true;
    }
}
