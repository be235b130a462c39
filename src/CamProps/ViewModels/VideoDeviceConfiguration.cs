/*
 * Represents one named configuration set of a camera. It wraps the stored configuration data and
 * passes selection, activation and every command on to the owning collection of alternatives. The
 * set's name is written into the stored data whenever it changes, so saved settings carry the
 * current name. Switching one set on makes the parent switch its sibling sets off.
 */
using System.Windows.Input;
using Cyteno.CamProps.Configuration;
using Cyteno.CamProps.Devices;
using Cyteno.CamProps.Observables;

namespace Cyteno.CamProps.ViewModels;

public class VideoDeviceConfiguration : ObservableObject
{
    private readonly VideoDeviceConfigurationAlternatives _parent;
    private string _configurationName;
    private bool _isActive;

    public VideoDeviceConfiguration( VideoDeviceConfigurationData configurationData, VideoDeviceConfigurationAlternatives parent )
    {
        ConfigurationData = configurationData;
        // This goes through the property setter, so the data object receives the name again and a
        // change notification is raised.
        ConfigurationName = configurationData.ConfigurationName;
        _parent = parent;
    }

    public string ConfigurationName
    {
        get => _configurationName;
        set
        {
            ConfigurationData.ConfigurationName = value;
            SetValue( ref _configurationName, value );
        }
    }

    public VideoDeviceInfo DeviceInfo => _parent.DeviceInfo;
    public VideoDeviceConfigurationData ConfigurationData { get; }

    public void Select() => _parent.SelectedAlternative = this;

    public bool IsActive
    {
        get => _isActive;
        set => SetValue( ref _isActive, value, HandleIsActiveChanged );
    }

    private void HandleIsActiveChanged( bool newValue )
    {
        // Only switching a set on needs the parent; switching it off has no further effect.
        if ( !newValue )
            return;

        _parent.MakeActive( this );
    }

    /// <summary>
    /// The parent's IndexOf maintains this value and checks that it still points at this item
    /// before trusting it.
    /// </summary>
    public int CachedIndex { get; set; }

    /// <summary>
    /// Each command is read from the parent at the time it is used, so commands assigned later on
    /// the service still reach the set.
    /// </summary>
    public ICommand EditCommand => _parent.EditCommand;
    public ICommand ApplyCommand => _parent.ApplyCommand;
    public ICommand DeleteCommand => _parent.DeleteCommand;
    public ICommand RenameCommand => _parent.RenameCommand;
    public ICommand MoveUpCommand => _parent.MoveUpCommand;
    public ICommand MoveDownCommand => _parent.MoveDownCommand;
    public ICommand SortCommand => _parent.SortCommand;
}
