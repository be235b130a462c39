/*
 * Asks for confirmation, then removes the set from the current camera's list. It then selects the
 * set now at the removed index, or the new last set when the removed one was last, or nothing when
 * the list is empty.
 */
using System;
using System.Threading.Tasks;
using Cyteno.CalriRex.Commands;
using Cyteno.CalriRex.Services;
using Cyteno.CamProps.ViewModels;

namespace Cyteno.CamProps.Commands;

/// <summary>
/// Removes a set of the current camera once the user confirms. Its neighbour becomes selected.
/// </summary>
public class DeleteConfigurationCommand : AsyncCommand<VideoDeviceConfiguration>
{
    private readonly VideoDeviceConfigurationService _videoDeviceConfigurationService;
    private readonly IUserInteractionService _userInteractionService;

    public DeleteConfigurationCommand( VideoDeviceConfigurationService videoDeviceConfigurationService, IUserInteractionService userInteractionService )
    {
        _videoDeviceConfigurationService = videoDeviceConfigurationService;
        _userInteractionService = userInteractionService;
    }

    protected override async Task DoExecute( VideoDeviceConfiguration? configuration )
    {
        if ( !await _userInteractionService.ConfirmAsync( "Delete configuration", "Delete the configuration \"" + configuration!.ConfigurationName + "\"?", "Delete" ) )
            return;

        var alternatives = _videoDeviceConfigurationService.AlternativesForCurrentVideoDevice;
        var index = alternatives.IndexOf( configuration );
        alternatives.RemoveAt( index );
        // Removing index 2 of three sets leaves two, and Math.Min(2, 1) selects the new last set;
        // removing index 0 selects the former second set.
        alternatives.SelectedAlternative = alternatives.Count == 0 ? null : alternatives[Math.Min( index, alternatives.Count - 1 )];
    }

    protected override bool DoCanExecute( VideoDeviceConfiguration? configuration )
    {
        // A set not in the list gives -1, and a missing list gives null, and both compare as
        // false.
        return _videoDeviceConfigurationService.AlternativesForCurrentVideoDevice?.IndexOf( configuration ) >= 0;
    }
}
