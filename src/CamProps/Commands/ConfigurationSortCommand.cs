/*
 * Replaces the current camera's list of sets with a copy ordered by name, ignoring case under the
 * current culture, then restores the selection.
 */
using System;
using System.Linq;
using Cyteno.CalriRex.Commands;
using Cyteno.CamProps.ViewModels;

namespace Cyteno.CamProps.Commands;

/// <summary>
/// Sorts the current camera's sets by name and keeps the selected set selected.
/// </summary>
public class ConfigurationSortCommand : Command
{
    private readonly VideoDeviceConfigurationService _videoDeviceConfigurationService;

    public ConfigurationSortCommand( VideoDeviceConfigurationService videoDeviceConfigurationService )
    {
        _videoDeviceConfigurationService = videoDeviceConfigurationService;
    }

    protected override void DoExecute()
    {
        var alternatives = _videoDeviceConfigurationService.AlternativesForCurrentVideoDevice;
        // Kept aside before the list is replaced and written back afterwards, so the same set
        // stays selected.
        var selectedAlternative = alternatives.SelectedAlternative;
        alternatives.ReplaceAllItems( alternatives.OrderBy( configuration => configuration.ConfigurationName, StringComparer.CurrentCultureIgnoreCase ).ToList() );
        alternatives.SelectedAlternative = selectedAlternative;
    }

    protected override bool DoCanExecute()
    {
        // No list, or a list of zero or one set, has nothing to sort; the lifted comparison with a
        // null count is false.
        return _videoDeviceConfigurationService.AlternativesForCurrentVideoDevice?.Count > 1;
    }
}
