// Stand-in for DirectShowLib, the .NET wrapper of DirectShow (Windows COM), and for the cameras it
// reaches. It holds only the members that CamProps calls. Its cameras are the names listed in the
// environment variable DIRECTSHOW_STANDIN_CAMERAS, separated by ';'. Each offers every camera-control
// and video-proc-amp property with one plain range, keeps the values set on it by camera name for
// the life of the process, and has no property pages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DirectShowLib
{
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");
    }

    public class DsDevice : IDisposable
    {
        public const string CamerasVariable = "DIRECTSHOW_STANDIN_CAMERAS";

        private DsDevice(string name)
        {
            Name = name;
            Mon = new StandInMoniker(name);
        }

        public string Name { get; }

        public StandInMoniker? Mon { get; private set; }

        public static DsDevice[] GetDevicesOfCat(Guid filterCategory)
        {
            // Any category other than video input gives an empty array in this stub, whereas
            // DirectShowLib enumerates the devices registered in that category.
            if (filterCategory != FilterCategory.VideoInputDevice)
            {
                return Array.Empty<DsDevice>();
            }

            string names = Environment.GetEnvironmentVariable(CamerasVariable) ?? "";
            return names.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                        .Select(name => new DsDevice(name))
                        .ToArray();
        }

        public void Dispose()
        {
            // In this stub, Dispose only drops the moniker reference; DirectShowLib also releases
            // the COM moniker.
            Mon = null;
        }
    }

    /// <summary>
    /// The device's moniker: binding it gives the camera's filter.
    /// </summary>
    public class StandInMoniker
    {
        private readonly string _cameraName;

        internal StandInMoniker(string cameraName)
        {
            _cameraName = cameraName;
        }

        public void BindToObject(object? bindContext, object? monikerToLeft, ref Guid interfaceId, out object result)
        {
            // This stub ignores the bind context, left moniker and interface ID and returns a new
            // filter on every call. IMoniker.BindToObject binds the object the moniker names and
            // returns the requested interface.
            result = new StandInCameraFilter(_cameraName);
        }
    }

    public interface IBaseFilter
    {
    }

    public enum CameraControlProperty
    {
        Pan = 0,
        Tilt,
        Roll,
        Zoom,
        Exposure,
        Iris,
        Focus
    }

    [Flags]
    public enum CameraControlFlags
    {
        None = 0,
        Auto = 1,
        Manual = 2
    }

    public enum VideoProcAmpProperty
    {
        Brightness = 0,
        Contrast,
        Hue,
        Saturation,
        Sharpness,
        Gamma,
        ColorEnable,
        WhiteBalance,
        BacklightCompensation,
        Gain
    }

    [Flags]
    public enum VideoProcAmpFlags
    {
        None = 0,
        Auto = 1,
        Manual = 2
    }

    public interface IAMCameraControl
    {
        int GetRange(CameraControlProperty property, out int minimum, out int maximum, out int steppingDelta, out int defaultValue, out CameraControlFlags capsFlags);

        int Set(CameraControlProperty property, int value, CameraControlFlags flags);

        int Get(CameraControlProperty property, out int value, out CameraControlFlags flags);
    }

    public interface IAMVideoProcAmp
    {
        int GetRange(VideoProcAmpProperty property, out int minimum, out int maximum, out int steppingDelta, out int defaultValue, out VideoProcAmpFlags capsFlags);

        int Set(VideoProcAmpProperty property, int value, VideoProcAmpFlags flags);

        int Get(VideoProcAmpProperty property, out int value, out VideoProcAmpFlags flags);
    }

    public interface ISpecifyPropertyPages
    {
        int GetPages(out DsCAUUID pages);
    }

    public struct DsCAUUID
    {
        public int cElems;
        public IntPtr pElems;
    }

    /// <summary>
    /// A camera's filter. Every property has the range Minimum to Maximum; values live per camera
    /// name, so a new filter for the same camera sees what an earlier one set.
    /// </summary>
    internal sealed class StandInCameraFilter : IBaseFilter, IAMCameraControl, IAMVideoProcAmp
    {
        private const int Minimum = 0;
        private const int Maximum = 255;
        private const int DefaultValue = 128;
        private const int S_OK = 0;
        private const int E_INVALIDARG = unchecked((int)0x80070057);

        private static readonly Dictionary<string, (int Value, int Flags)> s_values = new();

        private readonly string _cameraName;

        public StandInCameraFilter(string cameraName)
        {
            _cameraName = cameraName;
        }

        public int GetRange(CameraControlProperty property, out int minimum, out int maximum, out int steppingDelta, out int defaultValue, out CameraControlFlags capsFlags)
        {
            capsFlags = CameraControlFlags.Auto | CameraControlFlags.Manual;
            return GetRange(out minimum, out maximum, out steppingDelta, out defaultValue);
        }

        public int Set(CameraControlProperty property, int value, CameraControlFlags flags)
        {
            return Set("CameraControl." + property, value, (int)flags);
        }

        public int Get(CameraControlProperty property, out int value, out CameraControlFlags flags)
        {
            (value, int storedFlags) = Get("CameraControl." + property);
            flags = (CameraControlFlags)storedFlags;
            return S_OK;
        }

        public int GetRange(VideoProcAmpProperty property, out int minimum, out int maximum, out int steppingDelta, out int defaultValue, out VideoProcAmpFlags capsFlags)
        {
            capsFlags = VideoProcAmpFlags.Auto | VideoProcAmpFlags.Manual;
            return GetRange(out minimum, out maximum, out steppingDelta, out defaultValue);
        }

        public int Set(VideoProcAmpProperty property, int value, VideoProcAmpFlags flags)
        {
            return Set("VideoProcAmp." + property, value, (int)flags);
        }

        public int Get(VideoProcAmpProperty property, out int value, out VideoProcAmpFlags flags)
        {
            (value, int storedFlags) = Get("VideoProcAmp." + property);
            flags = (VideoProcAmpFlags)storedFlags;
            return S_OK;
        }

        private static int GetRange(out int minimum, out int maximum, out int steppingDelta, out int defaultValue)
        {
            minimum = Minimum;
            maximum = Maximum;
            steppingDelta = 1;
            defaultValue = DefaultValue;
            return S_OK;
        }

        private int Set(string property, int value, int flags)
        {
            if (value < Minimum || value > Maximum)
            {
                return E_INVALIDARG;
            }

            lock (s_values)
            {
                s_values[_cameraName + "/" + property] = (value, flags);
            }
            return S_OK;
        }

        private (int Value, int Flags) Get(string property)
        {
            lock (s_values)
            {
                return s_values.TryGetValue(_cameraName + "/" + property, out var stored) ? stored : (DefaultValue, (int)CameraControlFlags.Auto);
            }
        }
    }
}
