using System.Collections.Generic;
using DirectShowLib;

namespace Cyteno.CamProps.Configuration;

/// <summary>
/// One named set: the stored value and auto/manual flags of each camera property.
/// </summary>
public class VideoDeviceConfigurationData
{
    public string ConfigurationName { get; set; } = "";

    public Dictionary<CameraControlProperty, VideoDevicePropertyData> CameraControlProperties { get; set; } = new();

    public Dictionary<VideoProcAmpProperty, VideoDevicePropertyData> VideoProcAmpProperties { get; set; } = new();
}

public class VideoDevicePropertyData
{
    public int Value { get; set; }

    /// <summary>
    /// The CameraControlFlags or VideoProcAmpFlags of the property.
    /// </summary>
    public int Flags { get; set; }
}
