/*
 * Asks the user for a save path, then writes the sets of every camera, taken from
 * VideoDeviceConfigurationService, to that file as the JSON text that the
 * VideoDevicesConfigurationData type converter produces. A cancelled dialog ends the command
 * without writing anything. A failure while converting or writing goes to the error reporter,
 * which logs it and shows it to the user instead of letting it escape the command.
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
/// Writes every camera's sets to a file, as the same JSON that the settings hold.
/// </summary>
public class BackupSettingsCommand : AsyncCommand
{
    /// <summary>
    /// RestoreSettingsCommand uses the same filter, so a backup and a restore offer the same file
    /// type.
    /// </summary>
    public const string FileFilter = "CamProps backup (*.json)|*.json";

    private readonly IUserInteractionService _userInteractionService;
    private readonly VideoDeviceConfigurationService _videoDeviceConfigurationService;
    private readonly IFileAccess _fileAccess;
    private readonly IErrorReporter _errorReporter;

    public BackupSettingsCommand( IUserInteractionService userInteractionService, VideoDeviceConfigurationService videoDeviceConfigurationService, IFileAccess fileAccess, IErrorReporter errorReporter )
    {
        _userInteractionService = userInteractionService;
        _videoDeviceConfigurationService = videoDeviceConfigurationService;
        _fileAccess = fileAccess;
        _errorReporter = errorReporter;
    }

    protected override async Task DoExecute()
    {
        var filePath = await _userInteractionService.GetFilePathAsync( "Backup settings", false, FileFilter, "CamProps.json" );
        if ( filePath == null )
            return;

        try
        {
            var converter = TypeDescriptor.GetConverter( typeof( VideoDevicesConfigurationData ) );
            // TypeDescriptor finds the converter named by the type's TypeConverter attribute, and
            // its invariant string is the JSON text.
            _fileAccess.WriteAllText( filePath, converter.ConvertToInvariantString( _videoDeviceConfigurationService.GetConfigurationData() )! );
        }
        catch ( Exception exception )
        {
            await _errorReporter.ReportErrorAsync( "Backup settings", "The settings could not be written to " + filePath + ".", exception.GetMessage() );
        }
    }

    protected override bool DoCanExecute()
    {
        return true;
    }
}
