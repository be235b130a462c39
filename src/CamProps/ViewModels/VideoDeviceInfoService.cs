/*
 * Enumerates DirectShow video input devices, lists the supported ones in an observable collection,
 * and tracks which device is selected. Refresh disposes the current devices and then rebuilds the
 * list inside one bulk action. It adds supported devices in name order, disposes those it does not
 * list and drops entries left without a device. Errors during enumeration are logged, put into
 * ErrorMessage and treated as an empty device list. Selection changes are reported through
 * SelectedVideoDeviceInfoChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyteno.CalriRex.ViewModels;
using Cyteno.CamProps.Devices;
using Cyteno.CamProps.Helpers;
using Cyteno.CamProps.Observables;
using Cyteno.CamProps.Services;

namespace Cyteno.CamProps.ViewModels;

public sealed class VideoDeviceInfoService : ObservableObject, IDisposable
{
    private readonly IVideoDeviceAccess _videoDeviceAccess;
    private bool   _hasDeviceInfos;
    private string _errorMessage;
    private VideoDeviceInfo _selectedVideoDeviceInfo;
    public EnhancedObservableCollection<VideoDeviceInfo> DeviceInfos { get; } = new();
    
    public VideoDeviceInfoService( IVideoDeviceAccess videoDeviceAccess )
    {
        _videoDeviceAccess = videoDeviceAccess;
    }

    public void Refresh()
    {
        VideoDeviceInfo[] deviceInfos = null;
        try
        {
            deviceInfos = GetDeviceInfos();
        }
        catch ( Exception e )
        {
            Logger.Log( e );
            ErrorMessage = e.Message;
        }

        // After a failed enumeration the array is empty, so the bulk action below disposes and
        // removes every listed device.
        if ( deviceInfos == null )
        {
            deviceInfos = Array.Empty<VideoDeviceInfo>();
        }

        DeviceInfos.PerformBulkAction( () =>
            {
                // The field is cleared directly, bypassing the setter, so no selection-change
                // event fires during the refresh.
                _selectedVideoDeviceInfo = null;
                DisposeDevices();

                // Add newly added devices or update devices
                foreach ( var supportedDevice in deviceInfos.OrderBy( deviceInfo => deviceInfo.Name ).Where( deviceInfo => _videoDeviceAccess.IsSupportedDevice( deviceInfo ) ) )
                {
                    // Existing entries are replaced in place, matched by name ignoring case, so
                    // their position in the list stays the same. Only entries disposed above match,
                    // so a second camera with the same name gets an entry of its own.
                    var index = DeviceInfos.IndexOf( di => di.Device == null && String.Equals( di.Name, supportedDevice.Name, StringComparison.OrdinalIgnoreCase ) );
                    if ( index != -1 )
                    {
                        DeviceInfos[index] = supportedDevice;
                    }
                    else
                    {
                        DeviceInfos.Add( supportedDevice );
                    }
                }

                // Devices that are not supported are not listed, so they are disposed here.
                foreach ( var unlistedDevice in deviceInfos.Except( DeviceInfos ) )
                {
                    unlistedDevice.Dispose();
                }

                // Remove devices that have no device
                VideoDeviceInfo? item;
                // The search is repeated after each removal instead of removing while enumerating,
                // because changing the collection would break the enumeration.
                while ( ( item = DeviceInfos.FirstOrDefault( di => di.Device == null ) ) != null )
                {
                    DeviceInfos.Remove( item );
                }
            }
        );
        // This is evaluated after the bulk action has finished, so it reflects the final list.
        HasDeviceInfos = DeviceInfos.Count > 0;
    }

    public bool HasDeviceInfos
    {
        get => _hasDeviceInfos;
        set => SetValue( ref _hasDeviceInfos, value );
    }

    private static VideoDeviceInfo[] GetDeviceInfos()
    {
        List<VideoDeviceInfo> devices = new List<VideoDeviceInfo>();
        // Each DirectShow device is wrapped with its name, so two cameras with the same name
        // become two separate entries.
        foreach ( var device in DirectShowLib.DsDevice.GetDevicesOfCat( DirectShowLib.FilterCategory.VideoInputDevice ) )
        {
            devices.Add( new VideoDeviceInfo( device.Name, device ) );
        }

        return devices.ToArray();
    }

    public string ErrorMessage
    {
        get => _errorMessage;
        set => SetValue( ref _errorMessage, value );
    }

    public VideoDeviceInfo SelectedVideoDeviceInfo
    {
        get => _selectedVideoDeviceInfo;
        set => SetValue( ref _selectedVideoDeviceInfo, value, HandleSelectedDeviceChanged );
    }

    private void HandleSelectedDeviceChanged()
    {
        SelectedVideoDeviceInfoChanged?.Invoke( this, EventArgs.Empty );
    }

    public event EventHandler<EventArgs> SelectedVideoDeviceInfoChanged;

    public void Dispose()
    {
        DisposeDevices();
        DeviceInfos.Clear();
    }

    private void DisposeDevices()
    {
        // The field is cleared without the setter, so no change event is raised.
        _selectedVideoDeviceInfo = null;
        foreach ( var videoDevice in DeviceInfos )
        {
            videoDevice.Dispose();
        }
    }

    public bool TryGetDeviceInfo( string deviceName, out VideoDeviceInfo deviceInfo )
    {
        // Null or empty names never match. Callers then fall back to a placeholder or to the first
        // device.
        if ( string.IsNullOrEmpty( deviceName ) )
        {
            deviceInfo = null;
            return false;
        }

        // This uses an exact, case-sensitive comparison, unlike the case-insensitive match that
        // Refresh uses to reuse list positions.
        deviceInfo = DeviceInfos.FirstOrDefault( di => di.Name == deviceName );
        return deviceInfo != null;
    }

    public void SelectByName( string deviceName )
    {
        // With no devices the selection field is left untouched, but the change notification and
        // the event are still raised so listeners read it again.
        if ( DeviceInfos.Count == 0 )
        {
            RaiseChanged( nameof( SelectedVideoDeviceInfo ), nameof( SelectByName ) );
            SelectedVideoDeviceInfoChanged?.Invoke( this, EventArgs.Empty );
            return;
        }
        
        if ( !TryGetDeviceInfo( deviceName, out var deviceInfo ) )
        {
            // An unknown or empty name falls back to the first listed device.
            deviceInfo = DeviceInfos[0];
        }

        // This goes through the setter, whose callback raises SelectedVideoDeviceInfoChanged.
        SelectedVideoDeviceInfo = deviceInfo;
    }
}
