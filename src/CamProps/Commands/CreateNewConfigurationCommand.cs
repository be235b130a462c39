/*
 * Asks the user for a name, reads the current camera's property values and stores them under that
 * name as a new alternative of that camera, marked active. DoCanExecute allows this only while the
 * current camera's device is present. GetNameValidator builds the check for the name prompt and
 * takes a set to leave out, so a rename can use the same check.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Cyteno.CalriRex.Commands;
using Cyteno.CalriRex.Services;
using Cyteno.CamProps.Services;
using Cyteno.CamProps.ViewModels;

namespace Cyteno.CamProps.Commands;

/// <summary>
/// Stores the current camera's values as a new set under a name that the user gives. The new set
/// becomes the active and selected one.
/// </summary>
public class CreateNewConfigurationCommand : AsyncCommand
{
    private readonly VideoDeviceConfigurationService _videoDeviceConfigurationService;
    private readonly IUserInteractionService _userInteractionService;
    private readonly IVideoDeviceAccess _videoDeviceAccess;

    public CreateNewConfigurationCommand( VideoDeviceConfigurationService videoDeviceConfigurationService, IUserInteractionService userInteractionService, IVideoDeviceAccess videoDeviceAccess )
    {
        _videoDeviceConfigurationService = videoDeviceConfigurationService;
        _userInteractionService = userInteractionService;
        _videoDeviceAccess = videoDeviceAccess;
    }

    protected override async Task DoExecute()
    {
        var alternatives = _videoDeviceConfigurationService.AlternativesForCurrentVideoDevice;
        // The suggested name counts on from the existing sets: with two sets it is "Configuration
        // 3". Passing null as the set to rename makes every existing name a clash.
        var name = await _userInteractionService.GetStringAsync( ( "New configuration", "The camera's current values are stored under this name.", "Name", "Create" ),
            GetNameValidator( alternatives, null ), "Configuration " + ( alternatives.Count + 1 ) );
        // A null name ends the command before the camera is read.
        if ( name == null )
            return;

        var configurationData = _videoDeviceAccess.GetProperties( alternatives.DeviceInfo );
        // No set is added when the camera's values come back null.
        if ( configurationData == null )
            return;

        configurationData.ConfigurationName = name;
        alternatives.AddNewAlternative( configurationData ).IsActive = true;
    }

    protected override bool DoCanExecute()
    {
        return _videoDeviceConfigurationService.AlternativesForCurrentVideoDevice?.DeviceInfo?.Device != null;
    }

    /// <summary>
    /// Refuses an empty name and one that another set of the camera already has, since the sets are
    /// stored by name.
    /// </summary>
    public static Func<string?, (bool CheckFailed, string CheckFailedMessage)> GetNameValidator( VideoDeviceConfigurationAlternatives alternatives, VideoDeviceConfiguration? configurationToRename )
    {
        return name =>
        {
            if ( string.IsNullOrWhiteSpace( name ) )
                return ( true, "Please enter a name." );

            // String == compares ordinally, so "Day" and "day" count as different names; the set
            // being renamed is skipped so it may keep its own name.
            if ( alternatives.Any( configuration => configuration != configurationToRename && configuration.ConfigurationName == name ) )
                return ( true, "This camera already has a configuration named \"" + name + "\"." );

            return ( false, string.Empty );
        };
    }
}
