using Cyteno.CalriRex.Commands;
using Cyteno.CamProps.Services;
using Cyteno.CamProps.ViewModels;

namespace Cyteno.CamProps.Commands;

/// <summary>
/// Puts the set's values on its camera and makes it the one active set. A set of a camera that is
/// not connected cannot be applied.
/// </summary>
public class ApplyConfigurationCommand : Command<VideoDeviceConfiguration>
{
    private readonly IVideoDeviceAccess _videoDeviceAccess;

    public ApplyConfigurationCommand( IVideoDeviceAccess videoDeviceAccess )
    {
        _videoDeviceAccess = videoDeviceAccess;
    }

    protected override void DoExecute( VideoDeviceConfiguration? configuration )
    {
        _videoDeviceAccess.SetProperties( configuration!.DeviceInfo, configuration.ConfigurationData );
        configuration.IsActive = true;
    }

    protected override bool DoCanExecute( VideoDeviceConfiguration? configuration )
    {
        return configuration?.DeviceInfo?.Device != null;
    }
}
