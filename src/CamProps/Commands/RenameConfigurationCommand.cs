/*
 * Asks for a new name in a dialog prefilled with the current one and applies it only when the user
 * submits. The validator comes from CreateNewConfigurationCommand.GetNameValidator and is given
 * the current list and the set being renamed.
 */
using System.Threading.Tasks;
using Cyteno.CalriRex.Commands;
using Cyteno.CalriRex.Services;
using Cyteno.CamProps.ViewModels;

namespace Cyteno.CamProps.Commands;

/// <summary>
/// Renames a set of the current camera. The new name is checked as for a new set, leaving out the
/// set itself.
/// </summary>
public class RenameConfigurationCommand : AsyncCommand<VideoDeviceConfiguration>
{
    private readonly VideoDeviceConfigurationService _videoDeviceConfigurationService;
    private readonly IUserInteractionService _userInteractionService;

    public RenameConfigurationCommand( VideoDeviceConfigurationService videoDeviceConfigurationService, IUserInteractionService userInteractionService )
    {
        _videoDeviceConfigurationService = videoDeviceConfigurationService;
        _userInteractionService = userInteractionService;
    }

    protected override async Task DoExecute( VideoDeviceConfiguration? configuration )
    {
        var alternatives = _videoDeviceConfigurationService.AlternativesForCurrentVideoDevice;
        // Passing the set lets the validator leave it out, so submitting the unchanged name is not
        // a clash with itself.
        var name = await _userInteractionService.GetStringAsync( ( "Rename configuration", "New name of the configuration \"" + configuration!.ConfigurationName + "\":", "Name", "Rename" ),
            CreateNewConfigurationCommand.GetNameValidator( alternatives, configuration ), configuration.ConfigurationName );
        // Null means the dialog was cancelled or closed without submitting, so the name stays as
        // it was.
        if ( name != null )
        {
            configuration.ConfigurationName = name;
        }
    }

    protected override bool DoCanExecute( VideoDeviceConfiguration? configuration )
    {
        // Only a set that is in the current camera's list can be renamed.
        return _videoDeviceConfigurationService.AlternativesForCurrentVideoDevice?.IndexOf( configuration ) >= 0;
    }
}
