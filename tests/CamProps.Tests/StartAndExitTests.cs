/*
 * Saves camera sets through one service provider, then rebuilds them in a second provider from
 * reloaded settings, in the same order startup reads them. The test then checks that the selected
 * camera, the order of its sets, their values and flags, and the sets kept for a camera that is
 * not plugged in all come back.
 */
using System.Linq;
using Cyteno.CamProps.Devices;
using Cyteno.CamProps.Properties;
using Cyteno.CamProps.Services;
using Cyteno.CamProps.ViewModels;
using DirectShowLib;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace CamProps.Tests
{
    public class StartAndExitTests
    {
        [Fact]
        public void SavedSetsAndCameraComeBackAfterRestart()
        {
            // Settings.Default is shared with other tests, so leftover values are cleared first.
            Settings.Default.Reset();
            using (var before = StandInCameras.Connect("Start Front", "Start Side"))
            {
                var deviceInfos = before.GetRequiredService<VideoDeviceInfoService>();
                var configurations = before.GetRequiredService<VideoDeviceConfigurationService>();
                deviceInfos.Refresh();
                deviceInfos.SelectByName("Start Side");
                configurations.AlternativesForCurrentVideoDevice.AddNewAlternative(StandInCameras.Set("Zoomed", 20, 90));
                configurations.AlternativesForCurrentVideoDevice.AddNewAlternative(StandInCameras.Set("Alpha", 200, 10));
                // A placeholder gives sets to a camera missing from the plugged list, to check
                // that such sets are also saved.
                configurations.GetOrCreateAlternativesForDevice(VideoDeviceInfo.GetPlaceholder("Start Unplugged"))
                              .AddNewAlternative(StandInCameras.Set("Old", 1, 2));

                // Save must write Settings.Default, since the second half reads only from there.
                before.GetRequiredService<IUserSettingsService>().Save();
            }

            // Reload discards in-memory values so that only what Save stored is read back.
            Settings.Default.Reload();

            // Read back as App.HandleApplicationStartup reads them.
            using var after = StandInCameras.Connect("Start Front", "Start Side");
            var restartedDeviceInfos = after.GetRequiredService<VideoDeviceInfoService>();
            var restartedConfigurations = after.GetRequiredService<VideoDeviceConfigurationService>();
            restartedDeviceInfos.Refresh();
            // The configuration data is applied before the selection, so the selected camera can
            // find its saved sets.
            restartedConfigurations.SetConfigurationData(Settings.Default.DeviceConfigurations);
            restartedDeviceInfos.SelectByName(Settings.Default.SelectedDeviceName);

            Assert.Equal("Start Side", restartedDeviceInfos.SelectedVideoDeviceInfo.Name);
            var sets = restartedConfigurations.AlternativesForCurrentVideoDevice;
            Assert.Equal(new[] { "Zoomed", "Alpha" }, sets.Select(set => set.ConfigurationName));
            // After a restart, the first set in the list is expected to be selected.
            Assert.Same(sets[0], sets.SelectedAlternative);
            Assert.Equal(200, sets[1].ConfigurationData.VideoProcAmpProperties[VideoProcAmpProperty.Brightness].Value);
            Assert.Equal(10, sets[1].ConfigurationData.CameraControlProperties[CameraControlProperty.Zoom].Value);
            Assert.Equal((int)CameraControlFlags.Manual, sets[1].ConfigurationData.CameraControlProperties[CameraControlProperty.Zoom].Flags);
            // The unplugged camera's single set comes back under its name, though that camera is
            // still not connected.
            Assert.Equal("Old", Assert.Single(restartedConfigurations.GetConfigurationData()["Start Unplugged"]).Key);
        }
    }
}
