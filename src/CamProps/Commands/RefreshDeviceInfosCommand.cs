using Cyteno.CalriRex.Commands;
using Cyteno.CamProps.ViewModels;

namespace Cyteno.CamProps.Commands;

/// <summary>
/// Lists the cameras again and selects the camera that was selected before, by its name.
/// </summary>
public class RefreshDeviceInfosCommand : Command
{
    private readonly VideoDeviceInfoService _videoDeviceInfoService;

    public RefreshDeviceInfosCommand( VideoDeviceInfoService videoDeviceInfoService )
    {
        _videoDeviceInfoService = videoDeviceInfoService;
    }

    protected override void DoExecute()
    {
        var selectedDeviceName = _videoDeviceInfoService.SelectedVideoDeviceInfo?.Name;
        _videoDeviceInfoService.Refresh();
        _videoDeviceInfoService.SelectByName( selectedDeviceName );
    }

    protected override bool DoCanExecute()
    {
        return true;
    }
}
