using System.Collections.Generic;
using System.ComponentModel;

namespace Cyteno.CamProps.Configuration;

/// <summary>
/// Every camera's sets, keyed by camera name. The settings and the backup file hold it as the JSON
/// that its type converter writes.
/// </summary>
[TypeConverter( typeof( VideoDevicesConfigurationDataConverter ) )]
public class VideoDevicesConfigurationData : Dictionary<string, VideoDeviceConfigurationAlternativesData>
{
}

/// <summary>
/// One camera's sets, keyed by set name, in list order.
/// </summary>
public class VideoDeviceConfigurationAlternativesData : Dictionary<string, VideoDeviceConfigurationData>
{
}
