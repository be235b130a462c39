/*
 * Copies the selected camera's name and the configuration sets of every known camera into the
 * application settings, then persists them.
 */
using Cyteno.CamProps.Helpers;
using Cyteno.CamProps.Properties;
using Cyteno.CamProps.ViewModels;

namespace Cyteno.CamProps.Services;

public class UserSettingsService : IUserSettingsService
{
    private readonly VideoDeviceInfoService _videoDeviceInfoService;
    private readonly VideoDeviceConfigurationService _videoDeviceConfigurationService;

    public UserSettingsService( VideoDeviceInfoService videoDeviceInfoService, VideoDeviceConfigurationService videoDeviceConfigurationService )
    {
        _videoDeviceInfoService = videoDeviceInfoService;
        _videoDeviceConfigurationService = videoDeviceConfigurationService;
    }
    
    public void Save()
    {
        // This becomes null when no camera is selected, because of the null-conditional access.
        Settings.Default.SelectedDeviceName = _videoDeviceInfoService.SelectedVideoDeviceInfo?.Name;
        Settings.Default.DeviceConfigurations = _videoDeviceConfigurationService.GetConfigurationData();
        // Only this call persists the settings; the two assignments above change only the
        // in-memory settings object.
        Settings.Default.Save();
    }
}
