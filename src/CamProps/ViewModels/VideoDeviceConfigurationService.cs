/*
 * Keeps one collection of configuration sets per camera name and exposes the collection for the
 * selected camera. It listens to the device info service. A selection change swaps the current
 * collection. A change of the device list binds each collection to its live device, or to a
 * placeholder for cameras that are gone, so their sets are kept. SetConfigurationData rebuilds
 * every collection from saved data, and GetConfigurationData turns them back into saved data. The
 * commands assigned here reach every set through its collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Cyteno.CamProps.Configuration;
using Cyteno.CamProps.Devices;
using Cyteno.CamProps.Observables;

namespace Cyteno.CamProps.ViewModels;

public class VideoDeviceConfigurationService : ObservableObject
{
    private readonly VideoDeviceInfoService _videoDeviceInfoService;
    private VideoDeviceConfigurationAlternatives _alternativesForCurrentVideoDevice;
    private readonly VideoDeviceInfo[] _empty                        = Array.Empty<VideoDeviceInfo>();
    /// <summary>
    /// Keys are device names compared case-sensitively. Entries are only cleared in
    /// SetConfigurationData and are never removed one by one, so the sets of disconnected cameras
    /// survive.
    /// </summary>
    private readonly Dictionary<string, VideoDeviceConfigurationAlternatives> _configurationsByDeviceName = new();

    public VideoDeviceConfigurationService( VideoDeviceInfoService videoDeviceInfoService )
    {
        _videoDeviceInfoService                                  =  videoDeviceInfoService;
        _videoDeviceInfoService.DeviceInfos.CollectionChanged += HandleDeviceInfosChanged;
        _videoDeviceInfoService.SelectedVideoDeviceInfoChanged += HandleSelectedVideoDeviceInfoChanged;
    }

    /// <summary>
    /// The sets shown are those of the selected camera, none when no camera is selected.
    /// </summary>
    private void HandleSelectedVideoDeviceInfoChanged( object? sender, EventArgs e )
    {
        var selectedVideoDeviceInfo = _videoDeviceInfoService.SelectedVideoDeviceInfo;
        AlternativesForCurrentVideoDevice = selectedVideoDeviceInfo == null ? null : GetOrCreateAlternativesForDevice( selectedVideoDeviceInfo );
    }

    private void HandleDeviceInfosChanged( object sender, NotifyCollectionChangedEventArgs e )
    {
        // This starts from every known name and strikes off each name that is still present, which
        // leaves the names of cameras that are gone.
        var namesToBeRemoved = _configurationsByDeviceName.Keys.ToList();
        foreach ( var vdi in _videoDeviceInfoService.DeviceInfos )
        {
            // This creates a collection for a newly seen camera and rebinds an existing collection
            // to the current device object.
            GetOrCreateAlternativesForDevice( vdi ).DeviceInfo = vdi;
            // For example, with known names A and B and devices now A and C, C gets a new
            // collection and only B is left for a placeholder.
            namesToBeRemoved.Remove( vdi.Name );
        }

        while ( namesToBeRemoved.Count > 0 )
        {
            var name = namesToBeRemoved[0];
            namesToBeRemoved.RemoveAt( 0 );
            if ( _configurationsByDeviceName.TryGetValue( name, out var configurationAlternatives ) )
            {
                // The sets stay in the dictionary, so they are still shown and saved while the
                // camera is absent.
                configurationAlternatives.DeviceInfo = VideoDeviceInfo.GetPlaceholder( name );
            }
        }
    }

    public VideoDeviceConfigurationAlternatives GetOrCreateAlternativesForDevice( VideoDeviceInfo deviceInfo )
    {
        // The collection is keyed by deviceInfo.Name, so a placeholder with a saved name reaches
        // the same collection as the real device later does.
        if ( !_configurationsByDeviceName.TryGetValue( deviceInfo.Name, out var result ) )
        {
            result                                              =  new VideoDeviceConfigurationAlternatives( deviceInfo, this );
            _configurationsByDeviceName[deviceInfo.Name] = result;
        }

        return result;
    }

    public VideoDeviceConfigurationAlternatives AlternativesForCurrentVideoDevice
    {
        get => _alternativesForCurrentVideoDevice;
        set => SetValue( ref _alternativesForCurrentVideoDevice, value, HandleAlternativesForCurrentVideoDeviceChanged );
    }

    private void HandleAlternativesForCurrentVideoDeviceChanged( VideoDeviceConfigurationAlternatives newAlternatives )
    {
        // When a camera's sets are shown with none of them selected, the first set is selected. A
        // null or empty collection is left as it is.
        if ( newAlternatives is {SelectedAlternative: null, Count: > 0} )
        {
            newAlternatives.SelectedAlternative = newAlternatives[0];
        }
    }

    public ICommand EditCommand    { get; set; }
    public ICommand ApplyCommand   { get; set; }
    public ICommand DeleteCommand  { get; set; }
    public ICommand RenameCommand  { get; set; }
    public ICommand MoveUpCommand  { get; set; }
    public ICommand MoveDownCommand { get; set; }
    public ICommand SortCommand     { get; set; }

    public void SetConfigurationData( VideoDevicesConfigurationData deviceConfigurations )
    {
        // Existing collections are discarded first, even when the new data is null; in that case
        // the current collection is not refreshed.
        _configurationsByDeviceName.Clear();
        if ( deviceConfigurations == null )
            return;

        foreach ( var item in deviceConfigurations )
        {
            var name = item.Key;
            var deviceConfigurationAlternatives = item.Value;
            // Saved cameras that are not connected get a placeholder, so their sets still load.
            if ( !_videoDeviceInfoService.TryGetDeviceInfo( name, out var deviceInfo ) )
            {
                deviceInfo = VideoDeviceInfo.GetPlaceholder( name );
            }

            var configurations = GetOrCreateAlternativesForDevice( deviceInfo );
            // Sets are appended in the order the saved data enumerates them.
            foreach ( var configurationData in deviceConfigurationAlternatives.Values )
            {
                configurations.AddNewAlternative( configurationData );
            }
        }

        // Every collection was replaced, so the selected camera's sets are looked up again.
        HandleSelectedVideoDeviceInfoChanged( this, EventArgs.Empty );
    }

    public VideoDevicesConfigurationData GetConfigurationData()
    {
        var result = new VideoDevicesConfigurationData();
        // This includes collections of cameras that are no longer connected, because they stay in
        // the dictionary.
        foreach ( var item in _configurationsByDeviceName )
        {
            var name               = item.Key;
            var configurationAlternatives = item.Value;
            var alternativesData   = new VideoDeviceConfigurationAlternativesData();
            result.Add( name, alternativesData );
            foreach ( var configuration in configurationAlternatives )
            {
                // Each set is stored under its current name, together with its data object, which
                // the name setter keeps carrying the same name.
                alternativesData.Add( configuration.ConfigurationName, configuration.ConfigurationData );
            }
        }

        return result;
    }
}
