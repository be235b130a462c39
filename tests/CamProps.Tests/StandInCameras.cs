using System;
using Cyteno.CamProps;
using Cyteno.CamProps.Configuration;
using Cyteno.CamProps.Services;
using DirectShowLib;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

// The tests share the stand-in cameras' environment variable, the settings and the logger.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CamProps.Tests
{
    /// <summary>
    /// Joins the program's services as Dependencies does, over the stand-in cameras named.
    /// Dependencies.AddServices names the dialog services, whose WPF types do not load here, so
    /// the services that run here are registered as it registers them.
    /// </summary>
    internal static class StandInCameras
    {
        public static ServiceProvider Connect(params string[] cameraNames)
        {
            Plug(cameraNames);
            var serviceCollection = new ServiceCollection();
            Dependencies.AddCommands(serviceCollection);
            Dependencies.AddViewModels(serviceCollection);
            serviceCollection.AddSingleton<IVideoDeviceAccess, VideoDeviceAccess>();
            serviceCollection.AddSingleton<IUserSettingsService, UserSettingsService>();
            serviceCollection.AddSingleton<IApplicationRestarter, RecordingRestarter>();
            return serviceCollection.BuildServiceProvider();
        }

        public static void Plug(params string[] cameraNames)
        {
            Environment.SetEnvironmentVariable(DsDevice.CamerasVariable, String.Join(";", cameraNames));
        }

        public static VideoDeviceConfigurationData Set(string name, int brightness, int zoom)
        {
            var data = new VideoDeviceConfigurationData { ConfigurationName = name };
            data.VideoProcAmpProperties[VideoProcAmpProperty.Brightness] = new VideoDevicePropertyData { Value = brightness, Flags = (int)VideoProcAmpFlags.Manual };
            data.CameraControlProperties[CameraControlProperty.Zoom] = new VideoDevicePropertyData { Value = zoom, Flags = (int)CameraControlFlags.Manual };
            return data;
        }
    }

    /// <summary>
    /// The program's restarter closes the main window, which does not exist here.
    /// </summary>
    internal sealed class RecordingRestarter : IApplicationRestarter
    {
        public void RequestRestart() => IsRestartRequested = true;

        public bool IsRestartRequested { get; private set; }
    }
}
