/*
 * Moves a set one place within the current camera's list of sets, and the two subclasses fix the
 * direction as -1 for up and 1 for down. DoCanExecute checks that the set is in the list and that
 * the target index stays inside it. DoExecute relies on that check instead of repeating it.
 */
using Cyteno.CalriRex.Commands;
using Cyteno.CamProps.ViewModels;

namespace Cyteno.CamProps.Commands;

/// <summary>
/// Moves a set of the current camera by one place. It cannot run where the move would leave the
/// list.
/// </summary>
public abstract class ConfigurationMoveCommand : Command<VideoDeviceConfiguration>
{
    private readonly VideoDeviceConfigurationService _videoDeviceConfigurationService;
    /// <summary>
    /// Added to the set's index to give the target index.
    /// </summary>
    private readonly int _offset;

    protected ConfigurationMoveCommand( VideoDeviceConfigurationService videoDeviceConfigurationService, int offset )
    {
        _videoDeviceConfigurationService = videoDeviceConfigurationService;
        _offset = offset;
    }

    protected override void DoExecute( VideoDeviceConfiguration? configuration )
    {
        var index = _videoDeviceConfigurationService.AlternativesForCurrentVideoDevice.IndexOf( configuration );
        _videoDeviceConfigurationService.AlternativesForCurrentVideoDevice.Move( index, index + _offset );
    }

    protected override bool DoCanExecute( VideoDeviceConfiguration? configuration )
    {
        var alternatives = _videoDeviceConfigurationService.AlternativesForCurrentVideoDevice;
        var index = alternatives?.IndexOf( configuration ) ?? -1;
        // With three sets, moving the first up gives 0 + -1 = -1 and moving the last down gives 2
        // + 1 = 3, and both are refused.
        return index != -1 && index + _offset >= 0 && index + _offset < alternatives!.Count;
    }
}

public class ConfigurationMoveUpCommand : ConfigurationMoveCommand
{
    public ConfigurationMoveUpCommand( VideoDeviceConfigurationService videoDeviceConfigurationService ) : base( videoDeviceConfigurationService, -1 )
    {
    }
}

public class ConfigurationMoveDownCommand : ConfigurationMoveCommand
{
    public ConfigurationMoveDownCommand( VideoDeviceConfigurationService videoDeviceConfigurationService ) : base( videoDeviceConfigurationService, 1 )
    {
    }
}
