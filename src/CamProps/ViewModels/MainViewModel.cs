/*
 * Gathers the camera list service, the configuration service, the current culture and each command
 * behind read-only properties for the main window to bind to; the constructor receives all of
 * these. The constructor also hands seven of the commands (edit, apply, delete, rename, move up,
 * move down and sort) to the configuration service. As a result, the service and this view model
 * expose the very same command instances.
 */
using System;
using System.Windows.Input;
using Cyteno.CamProps.Commands;
using Cyteno.CamProps.Observables;

namespace Cyteno.CamProps.ViewModels;

/// <summary>
/// The main window's view model: the cameras, their sets, the language and every command. It hands
/// the set commands to the configuration service, whose sets pass them on to the view.
/// </summary>
public sealed class MainViewModel : ObservableObject, IDisposable
{
    /// <summary>
    /// Not set in the constructor, so CurrentCulture reads null until something assigns it.
    /// </summary>
    private string _currentCulture;

    public MainViewModel( VideoDeviceInfoService videoDeviceInfoService, VideoDeviceConfigurationService videoDeviceConfigurationService,
        EditPropertiesDialogCommand editPropertiesDialogCommand, BackupSettingsCommand backupSettingsCommand, RestoreSettingsCommand restoreSettingsCommand,
        ApplyConfigurationCommand applyConfigurationCommand, CreateNewConfigurationCommand createNewConfigurationCommand,
        DeleteConfigurationCommand deleteConfigurationCommand, RenameConfigurationCommand renameConfigurationCommand,
        ConfigurationMoveUpCommand configurationMoveUpCommand, ConfigurationMoveDownCommand configurationMoveDownCommand,
        ConfigurationSortCommand configurationSortCommand, ChangeCultureCommand changeCultureCommand, VisitWebsiteCommand visitWebsiteCommand,
        CheckForUpdateCommand checkForUpdateCommand, ShowAboutDialogCommand showAboutDialogCommand, ShowLoggingDialogCommand showLoggingDialogCommand,
        RefreshDeviceInfosCommand refreshDeviceInfosCommand )
    {
        VideoDeviceInfoService = videoDeviceInfoService;
        VideoDeviceConfigurationService = videoDeviceConfigurationService;
        EditPropertiesDialogCommand = editPropertiesDialogCommand;
        BackupSettingsCommand = backupSettingsCommand;
        RestoreSettingsCommand = restoreSettingsCommand;
        ApplyConfigurationCommand = applyConfigurationCommand;
        CreateNewConfigurationCommand = createNewConfigurationCommand;
        DeleteConfigurationCommand = deleteConfigurationCommand;
        RenameConfigurationCommand = renameConfigurationCommand;
        ConfigurationMoveUpCommand = configurationMoveUpCommand;
        ConfigurationMoveDownCommand = configurationMoveDownCommand;
        ConfigurationSortCommand = configurationSortCommand;
        ChangeCultureCommand = changeCultureCommand;
        VisitWebsiteCommand = visitWebsiteCommand;
        CheckForUpdateCommand = checkForUpdateCommand;
        ShowAboutDialogCommand = showAboutDialogCommand;
        ShowLoggingDialogCommand = showLoggingDialogCommand;
        RefreshDeviceInfosCommand = refreshDeviceInfosCommand;

        // The service gets the same instances that are exposed below, so CanExecute and Execute
        // behave identically wherever they are invoked.
        videoDeviceConfigurationService.EditCommand = editPropertiesDialogCommand;
        videoDeviceConfigurationService.ApplyCommand = applyConfigurationCommand;
        videoDeviceConfigurationService.DeleteCommand = deleteConfigurationCommand;
        videoDeviceConfigurationService.RenameCommand = renameConfigurationCommand;
        videoDeviceConfigurationService.MoveUpCommand = configurationMoveUpCommand;
        videoDeviceConfigurationService.MoveDownCommand = configurationMoveDownCommand;
        videoDeviceConfigurationService.SortCommand = configurationSortCommand;
    }

    /// <summary>
    /// Both services are exposed whole so that bindings can reach their own members, such as
    /// DeviceInfos and AlternativesForCurrentVideoDevice.
    /// </summary>
    public VideoDeviceInfoService VideoDeviceInfoService { get; }
    public VideoDeviceConfigurationService VideoDeviceConfigurationService { get; }

    public string CurrentCulture
    {
        get => _currentCulture;
        // The assignment goes through SetValue of the ObservableObject base rather than straight
        // to the field, so the base class sees every change.
        set => SetValue( ref _currentCulture, value );
    }

    /// <summary>
    /// The commands are typed as ICommand here; their concrete types matter only to the
    /// constructor, which passes them on to the configuration service.
    /// </summary>
    public ICommand EditPropertiesDialogCommand { get; }
    public ICommand BackupSettingsCommand { get; }
    public ICommand RestoreSettingsCommand { get; }
    public ICommand ApplyConfigurationCommand { get; }
    public ICommand CreateNewConfigurationCommand { get; }
    public ICommand DeleteConfigurationCommand { get; }
    public ICommand RenameConfigurationCommand { get; }
    public ICommand ConfigurationMoveUpCommand { get; }
    public ICommand ConfigurationMoveDownCommand { get; }
    public ICommand ConfigurationSortCommand { get; }
    public ICommand ChangeCultureCommand { get; }
    public ICommand VisitWebsiteCommand { get; }
    public ICommand CheckForUpdateCommand { get; }
    public ICommand ShowAboutDialogCommand { get; }
    public ICommand ShowLoggingDialogCommand { get; }
    public ICommand RefreshDeviceInfosCommand { get; }

    /// <summary>
    /// Of everything held, only VideoDeviceInfoService is disposed. The configuration service and
    /// the commands are left as they are.
    /// </summary>
    public void Dispose()
    {
        VideoDeviceInfoService.Dispose();
    }
}
