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
            using var services = StandInCameras.Connect("J3 Charlie", "J3 Alpha", "J3 Bravo");
            var deviceInfos = services.GetRequiredService<VideoDeviceInfoService>();
            var configurations = services.GetRequiredService<VideoDeviceConfigurationService>();
            var refresh = services.GetRequiredService<RefreshDeviceInfosCommand>();

            refresh.Execute();
            Assert.Equal(new[] { "J3 Alpha", "J3 Bravo", "J3 Charlie" }, deviceInfos.DeviceInfos.Select(deviceInfo => deviceInfo.Name));
            deviceInfos.SelectedVideoDeviceInfo = deviceInfos.DeviceInfos[1];
            Assert.Equal("J3 Bravo", configurations.AlternativesForCurrentVideoDevice.DeviceInfo.Name);

            // A restore replaces every collection: the selected camera's restored sets are shown.
            configurations.SetConfigurationData(new VideoDevicesConfigurationData
            {
                ["J3 Bravo"] = new VideoDeviceConfigurationAlternativesData { ["One"] = StandInCameras.Set("One", 1, 1), ["Two"] = StandInCameras.Set("Two", 2, 2) },
                ["J3 Charlie"] = new VideoDeviceConfigurationAlternativesData { ["Three"] = StandInCameras.Set("Three", 3, 3) }
            });
            var bravoSets = configurations.AlternativesForCurrentVideoDevice;
            Assert.Equal(new[] { "One", "Two" }, bravoSets.Select(set => set.ConfigurationName));
            Assert.Same(bravoSets[0], bravoSets.SelectedAlternative);

            deviceInfos.SelectedVideoDeviceInfo = deviceInfos.DeviceInfos[2];
            Assert.Equal("Three", configurations.AlternativesForCurrentVideoDevice.SelectedAlternative.ConfigurationName);

            deviceInfos.SelectedVideoDeviceInfo = deviceInfos.DeviceInfos[1];
            refresh.Execute();
            Assert.Equal("J3 Bravo", deviceInfos.SelectedVideoDeviceInfo.Name);
            Assert.Same(bravoSets, configurations.AlternativesForCurrentVideoDevice);
            Assert.Same(deviceInfos.SelectedVideoDeviceInfo, bravoSets.DeviceInfo);

            StandInCameras.Plug("J3 Alpha", "J3 Charlie");
            refresh.Execute();
            Assert.Equal("J3 Alpha", deviceInfos.SelectedVideoDeviceInfo.Name);
            Assert.Null(bravoSets.DeviceInfo.Device);
            Assert.Equal(new[] { "One", "Two" }, configurations.GetConfigurationData()["J3 Bravo"].Keys);

            // Two cameras of one model report the same name; both are listed.
            StandInCameras.Plug("J3 Alpha", "J3 Alpha");
            refresh.Execute();
            Assert.Equal(2, deviceInfos.DeviceInfos.Count(deviceInfo => deviceInfo.Name == "J3 Alpha" && deviceInfo.Device != null));
        }

        [Fact]
        public void ApplyingSetsPutsTheirValuesOnTheCameraAndLeavesOneActive()
        {
            using var services = StandInCameras.Connect("J6 Camera");
            var deviceInfos = services.GetRequiredService<VideoDeviceInfoService>();
            var configurations = services.GetRequiredService<VideoDeviceConfigurationService>();
            var apply = services.GetRequiredService<ApplyConfigurationCommand>();
            deviceInfos.Refresh();
            deviceInfos.SelectByName("J6 Camera");
            var sets = configurations.AlternativesForCurrentVideoDevice;
            var low = sets.AddNewAlternative(StandInCameras.Set("Low", 10, 20));
            var high = sets.AddNewAlternative(StandInCameras.Set("High", 250, 200));

            apply.Execute(high);
            apply.Execute(low);

            var onCamera = services.GetRequiredService<IVideoDeviceAccess>().GetProperties(deviceInfos.SelectedVideoDeviceInfo);
            Assert.Equal(10, onCamera.VideoProcAmpProperties[VideoProcAmpProperty.Brightness].Value);
            Assert.Equal(20, onCamera.CameraControlProperties[CameraControlProperty.Zoom].Value);
            Assert.Equal((int)CameraControlFlags.Manual, onCamera.CameraControlProperties[CameraControlProperty.Zoom].Flags);
            Assert.True(low.IsActive);
            Assert.False(high.IsActive);
            Assert.Same(low, sets.SelectedAlternative);

            var unpluggedSet = configurations.GetOrCreateAlternativesForDevice(VideoDeviceInfo.GetPlaceholder("J6 Unplugged"))
                                             .AddNewAlternative(StandInCameras.Set("Gone", 1, 1));
            Assert.False(apply.CanExecute(unpluggedSet));
        }
    }
}
