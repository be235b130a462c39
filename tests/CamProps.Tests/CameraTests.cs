/*
 * Drives the camera list and set services through the dependency-injection container that
 * StandInCameras.Connect builds over the named cameras. The first test follows selection, restore
 * and refresh as cameras are connected, removed and duplicated, checking that a camera's set
 * collection survives each refresh. The second applies two sets in turn and reads the camera back
 * through IVideoDeviceAccess to find the last set's values and flags.
 */
using System.Linq;
using Cyteno.CamProps.Commands;
using Cyteno.CamProps.Configuration;
using Cyteno.CamProps.Devices;
using Cyteno.CamProps.Services;
using Cyteno.CamProps.ViewModels;
using DirectShowLib;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CamProps.Tests
{
    public class CameraTests
    {
        [Fact]
        public void PickingAndRefreshingCamerasShowsTheirSetsAndKeepsUnpluggedOnes()
        {
            using var services = StandInCameras.Connect("Refresh Charlie", "Refresh Alpha", "Refresh Bravo");
            var deviceInfos = services.GetRequiredService<VideoDeviceInfoService>();
            var configurations = services.GetRequiredService<VideoDeviceConfigurationService>();
            var refresh = services.GetRequiredService<RefreshDeviceInfosCommand>();

            // The cameras were connected as Charlie, Alpha, Bravo, yet the list comes back sorted
            // by name, so index 1 is Bravo.
            refresh.Execute();
            Assert.Equal(new[] { "Refresh Alpha", "Refresh Bravo", "Refresh Charlie" }, deviceInfos.DeviceInfos.Select(deviceInfo => deviceInfo.Name));
            deviceInfos.SelectedVideoDeviceInfo = deviceInfos.DeviceInfos[1];
            Assert.Equal("Refresh Bravo", configurations.AlternativesForCurrentVideoDevice.DeviceInfo.Name);

            // A restore replaces every collection: the selected camera's restored sets are shown.
            configurations.SetConfigurationData(new VideoDevicesConfigurationData
            {
                ["Refresh Bravo"] = new VideoDeviceConfigurationAlternativesData { ["One"] = StandInCameras.Set("One", 1, 1), ["Two"] = StandInCameras.Set("Two", 2, 2) },
                ["Refresh Charlie"] = new VideoDeviceConfigurationAlternativesData { ["Three"] = StandInCameras.Set("Three", 3, 3) }
            });
            // Holding this reference lets the later asserts check that reselection and refresh
            // reuse this collection instead of building a new one.
            var bravoSets = configurations.AlternativesForCurrentVideoDevice;
            Assert.Equal(new[] { "One", "Two" }, bravoSets.Select(set => set.ConfigurationName));
            // After the restore, the first restored set, One, is selected.
            Assert.Same(bravoSets[0], bravoSets.SelectedAlternative);

            deviceInfos.SelectedVideoDeviceInfo = deviceInfos.DeviceInfos[2];
            Assert.Equal("Three", configurations.AlternativesForCurrentVideoDevice.SelectedAlternative.ConfigurationName);

            deviceInfos.SelectedVideoDeviceInfo = deviceInfos.DeviceInfos[1];
            // A refresh with the same cameras keeps Bravo selected and points the existing
            // collection at the new device info, which the two Assert.Same calls check from both
            // sides.
            refresh.Execute();
            Assert.Equal("Refresh Bravo", deviceInfos.SelectedVideoDeviceInfo.Name);
            Assert.Same(bravoSets, configurations.AlternativesForCurrentVideoDevice);
            Assert.Same(deviceInfos.SelectedVideoDeviceInfo, bravoSets.DeviceInfo);

            // Plugging only Alpha and Charlie removes Bravo: the selection ends on Alpha, and
            // Bravo's collection keeps its device info but loses the device. Its sets stay in the
            // saved data.
            StandInCameras.Plug("Refresh Alpha", "Refresh Charlie");
            refresh.Execute();
            Assert.Equal("Refresh Alpha", deviceInfos.SelectedVideoDeviceInfo.Name);
            Assert.Null(bravoSets.DeviceInfo.Device);
            Assert.Equal(new[] { "One", "Two" }, configurations.GetConfigurationData()["Refresh Bravo"].Keys);

            // Two cameras of one model report the same name; both are listed.
            StandInCameras.Plug("Refresh Alpha", "Refresh Alpha");
            refresh.Execute();
            // Only entries that have a Device are counted, so Bravo's entry without one is
            // excluded; both Alpha cameras must appear as separate entries.
            Assert.Equal(2, deviceInfos.DeviceInfos.Count(deviceInfo => deviceInfo.Name == "Refresh Alpha" && deviceInfo.Device != null));
        }

        [Fact]
        public void ApplyingSetsPutsTheirValuesOnTheCameraAndLeavesOneActive()
        {
            using var services = StandInCameras.Connect("Apply Camera");
            var deviceInfos = services.GetRequiredService<VideoDeviceInfoService>();
            var configurations = services.GetRequiredService<VideoDeviceConfigurationService>();
            var apply = services.GetRequiredService<ApplyConfigurationCommand>();
            deviceInfos.Refresh();
            deviceInfos.SelectByName("Apply Camera");
            var sets = configurations.AlternativesForCurrentVideoDevice;
            // The two numbers given to StandInCameras.Set show up below as Brightness and Zoom, so
            // Low gives Brightness 10 and Zoom 20.
            var low = sets.AddNewAlternative(StandInCameras.Set("Low", 10, 20));
            var high = sets.AddNewAlternative(StandInCameras.Set("High", 250, 200));

            // High is applied first so that applying Low must overwrite each checked value and
            // move the active mark; applying Low alone could show neither.
            apply.Execute(high);
            apply.Execute(low);

            var onCamera = services.GetRequiredService<IVideoDeviceAccess>().GetProperties(deviceInfos.SelectedVideoDeviceInfo);
            Assert.Equal(10, onCamera.VideoProcAmpProperties[VideoProcAmpProperty.Brightness].Value);
            Assert.Equal(20, onCamera.CameraControlProperties[CameraControlProperty.Zoom].Value);
            // The Manual flag stored with Low's Zoom reaches the camera along with the value.
            Assert.Equal((int)CameraControlFlags.Manual, onCamera.CameraControlProperties[CameraControlProperty.Zoom].Flags);
            Assert.True(low.IsActive);
            Assert.False(high.IsActive);
            Assert.Same(low, sets.SelectedAlternative);

            // A set whose device info comes from GetPlaceholder, with no connected camera of that
            // name, cannot be applied.
            var unpluggedSet = configurations.GetOrCreateAlternativesForDevice(VideoDeviceInfo.GetPlaceholder("Apply Unplugged"))
                                             .AddNewAlternative(StandInCameras.Set("Gone", 1, 1));
            Assert.False(apply.CanExecute(unpluggedSet));
        }
    }
}
