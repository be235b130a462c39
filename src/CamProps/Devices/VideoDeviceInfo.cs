using System;
using DirectShowLib;

namespace Cyteno.CamProps.Devices;

/// <summary>
/// Holds information about available video input devices.
/// </summary>
public class VideoDeviceInfo : IDisposable {

    /// <summary>
    /// Holds the name of the video device
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Holds the DsDevice representing this video device
    /// </summary>
    public DsDevice Device { get; private set; }
    
    /// <summary>
    /// Constructor: Takes a device name and its DsDevice.
    /// </summary>
    public VideoDeviceInfo(string name, DsDevice device) {
        Name = name;
        Device = device;
    }

    /// <summary>
    /// Special Constructor for a placeholder that has a name but no DsDevice.
    /// </summary>
    private VideoDeviceInfo(string name) {
        // Device stays null here, so callers must check it before use.
        Name = name;
    }

    /// <summary>
    /// Dispose of the held DsDevice
    /// </summary>
    public void Dispose() {
        // Device is null for placeholders and after a first Dispose, so this call is skipped then.
        Device?.Dispose();
        // Clearing the reference makes repeated Dispose calls do nothing.
        Device = null;
    }

    public static VideoDeviceInfo GetPlaceholder(string deviceName) {
        return new VideoDeviceInfo(deviceName);
    }
}
