/*
 * Holds the configuration sets of one camera as an observable collection, bound to the service
 * that supplies the commands. It tracks which set is selected and keeps at most one set active at
 * a time. IndexOf is sped up by storing each item's last position on the item itself. Any
 * collection change invalidates those stored positions, and they are corrected lazily on the next
 * lookup.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;
using Cyteno.CalriRex.ViewModels;
using Cyteno.CamProps.Configuration;
using Cyteno.CamProps.Devices;
using Cyteno.CamProps.Observables;

namespace Cyteno.CamProps.ViewModels;

public class VideoDeviceConfigurationAlternatives : EnhancedObservableCollection<VideoDeviceConfiguration>, INotifyPropertyChanged
{
    private readonly VideoDeviceConfigurationService _parent;
    private bool indecesUpdateRequested;
    private VideoDeviceConfiguration _selectedAlternative;

    public VideoDeviceConfigurationAlternatives( VideoDeviceInfo deviceInfo, VideoDeviceConfigurationService parent )
    {
        _parent = parent;
        DeviceInfo = deviceInfo;
    }

    public VideoDeviceInfo DeviceInfo { get; set; }

    /// <summary>
    /// The access is null-conditional, so every command is null when the collection was created
    /// without a parent service.
    /// </summary>
    public ICommand EditCommand => _parent?.EditCommand;
    public ICommand ApplyCommand => _parent?.ApplyCommand;
    public ICommand DeleteCommand => _parent?.DeleteCommand;
    public ICommand RenameCommand => _parent?.RenameCommand;
    public ICommand MoveUpCommand => _parent?.MoveUpCommand;
    public ICommand MoveDownCommand => _parent?.MoveDownCommand;
    public ICommand SortCommand => _parent?.SortCommand;

    public VideoDeviceConfiguration AddNewAlternative( VideoDeviceConfigurationData configurationData )
    {
        // The new set gets this collection as its parent, which it then uses for its commands,
        // selection and activation.
        var result = new VideoDeviceConfiguration( configurationData, this );
        Add( result );
        return result;
    }

    public VideoDeviceConfiguration SelectedAlternative
    {
        get => _selectedAlternative;
        set
        {
            // The comparison is by reference, so assigning the set that is already selected raises
            // no PropertyChanged.
            if ( _selectedAlternative == value )
                return;

            _selectedAlternative = value;
            OnPropertyChanged( new PropertyChangedEventArgs( nameof( SelectedAlternative ) ) );
        }
    }

    /// <summary>
    /// Any collection change marks every cached index as stale. The first call afterwards resets
    /// all of them to -1, and each item is then looked up again only when it is first asked for.
    /// A removed item keeps its old index, so a cached index counts only while it still points at
    /// the item.
    /// </summary>
    public int IndexOf( VideoDeviceConfiguration configuration )
    {
        if ( configuration == null )
            return -1;

        if ( indecesUpdateRequested )
        {
            foreach ( var item in this )
            {
                item.CachedIndex = -1;
            }

            indecesUpdateRequested = false;
        }

        // This check also covers positions that were never reset. For example, a removed set that
        // cached 2 in a list now holding 2 items fails the Count check and is looked up again,
        // getting -1. A newly added set still holds the default 0, so it fails the this[0] test
        // unless it really is first.
        if ( configuration.CachedIndex == -1 || configuration.CachedIndex >= Count || this[configuration.CachedIndex] != configuration )
        {
            configuration.CachedIndex = base.IndexOf( configuration );
        }

        return configuration.CachedIndex;
    }

    protected override void OnCollectionChanged( NotifyCollectionChangedEventArgs e )
    {
        base.OnCollectionChanged( e );
        // Only the flag is set here; the actual reset of the cached positions waits for the next
        // IndexOf call.
        indecesUpdateRequested = true;
    }

    public void MakeActive( VideoDeviceConfiguration activeConfiguration )
    {
        foreach ( var configuration in this )
        {
            if ( configuration == activeConfiguration )
            {
                // The active set becomes the selected one, and its IsActive value is left as it
                // is.
                SelectedAlternative = activeConfiguration;
            }
            else
            {
                // Setting this to false does not recurse, because HandleIsActiveChanged ignores
                // false.
                configuration.IsActive = false;
            }
        }
    }
}
