/*
 * Opens the camera's property dialog through IVideoDeviceAccess, owned by the application window.
 * The camera comes from the given set or, with no set, from the selected camera. The command can
 * run only when that camera has a Device.
 */
using Cyteno.CalriRex.Commands;
using Cyteno.CamProps.Devices;
using Cyteno.CamProps.Services;
using Cyteno.CamProps.ViewModels;

namespace Cyteno.CamProps.Commands;

/// <summary>
/// Opens the property dialog of the set's camera, or of the selected camera when no set is given.
/// </summary>
public class EditPropertiesDialogCommand : Command<VideoDeviceConfiguration>
{
    private readonly VideoDeviceInfoService _videoDeviceInfoService;
    private readonly IVideoDeviceAccess _videoDeviceAccess;
    private readonly IApplicationWindowProvider _applicationWindowProvider;

    public EditPropertiesDialogCommand( VideoDeviceInfoService videoDeviceInfoService, IVideoDeviceAccess videoDeviceAccess, IApplicationWindowProvider applicationWindowProvider )
    {
        _videoDeviceInfoService = videoDeviceInfoService;
        _videoDeviceAccess = videoDeviceAccess;
        _applicationWindowProvider = applicationWindowProvider;
    }

    protected override void DoExecute( VideoDeviceConfiguration? configuration )
    {
        // The null-forgiving operator relies on DoCanExecute having found a device info.
        _videoDeviceAccess.EditProperties( GetDeviceInfo( configuration )!, _applicationWindowProvider );
    }

    protected override bool DoCanExecute( VideoDeviceConfiguration? configuration )
    {
        return GetDeviceInfo( configuration )?.Device != null;
    }

    private VideoDeviceInfo? GetDeviceInfo( VideoDeviceConfiguration? configuration )
    {
        // Shared by both methods, so the check and the action always pick the same camera.
        return configuration != null ? configuration.DeviceInfo : _videoDeviceInfoService.SelectedVideoDeviceInfo;
    }
}
