/*
 * Reads, writes and edits the settings of a video device described by VideoDeviceInfo.
 * SetProperties accepts null configuration data, and GetProperties may return null. EditProperties
 * also receives the application window provider.
 */
using Cyteno.CamProps.Configuration;
using Cyteno.CamProps.Devices;

namespace Cyteno.CamProps.Services
{
    public interface IVideoDeviceAccess
    {
        void SetProperties(VideoDeviceInfo videoDeviceInfo, VideoDeviceConfigurationData? configurationData);

        VideoDeviceConfigurationData? GetProperties(VideoDeviceInfo videoDeviceInfo);

        bool IsSupportedDevice(VideoDeviceInfo videoDeviceInfo);

        void EditProperties(VideoDeviceInfo videoDeviceInfo, IApplicationWindowProvider applicationWindowProvider);
    }
}
