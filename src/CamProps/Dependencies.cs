/*
 * Registers the application's types in the dependency-injection container, in three groups that
 * App calls in turn at startup. Every registration is a singleton, so each command, service and
 * view model has one instance, shared by everything that resolves it for the life of the
 * container.
 */
using Microsoft.Extensions.DependencyInjection;
using Cyteno.CalriRex.Services;
using Cyteno.CamProps.Commands;
using Cyteno.CamProps.Services;
using Cyteno.CamProps.ViewModels;

namespace Cyteno.CamProps
{
    public class Dependencies
    {
        /// <summary>
        /// Commands are registered by concrete type, so consumers resolve them by class rather than
        /// by interface.
        /// </summary>
        public static void AddCommands(ServiceCollection serviceCollection)
        {
            // New order for menu
            serviceCollection.AddSingleton<EditPropertiesDialogCommand>();
            serviceCollection.AddSingleton<BackupSettingsCommand>();
            serviceCollection.AddSingleton<RestoreSettingsCommand>();
            serviceCollection.AddSingleton<ApplyConfigurationCommand>();
            serviceCollection.AddSingleton<CreateNewConfigurationCommand>();
            serviceCollection.AddSingleton<DeleteConfigurationCommand>();
            serviceCollection.AddSingleton<RenameConfigurationCommand>();
            serviceCollection.AddSingleton<ConfigurationMoveUpCommand>();
            serviceCollection.AddSingleton<ConfigurationMoveDownCommand>();
            serviceCollection.AddSingleton<ConfigurationSortCommand>();
            serviceCollection.AddSingleton<ChangeCultureCommand>();
            serviceCollection.AddSingleton<VisitWebsiteCommand>();
            serviceCollection.AddSingleton<CheckForUpdateCommand>();
            serviceCollection.AddSingleton<ShowAboutDialogCommand>();

            serviceCollection.AddSingleton<ShowLoggingDialogCommand>();

            serviceCollection.AddSingleton<RefreshDeviceInfosCommand>();
        }

        public static void AddServices(ServiceCollection serviceCollection)
        {
            // Each interface maps to one implementation, and anything that asks for the interface
            // gets that shared instance.
            serviceCollection.AddSingleton<IFileAccess, FileAccess>();
            serviceCollection.AddSingleton<IUserInteractionService, UserInteractionService>();
            serviceCollection.AddSingleton<IModalDialogService, ModalDialogService>();
            serviceCollection.AddSingleton<IErrorReporter, ErrorReporter>();
            serviceCollection.AddSingleton<IVideoDeviceAccess, VideoDeviceAccess>();
            serviceCollection.AddSingleton<IApplicationRestarter, ApplicationRestarter>();
            serviceCollection.AddSingleton<IUserSettingsService, UserSettingsService>();
        }

        public static void AddViewModels(ServiceCollection serviceCollection)
        {
            // The two device services are registered by concrete type with no interface, alongside
            // the main view model.
            serviceCollection.AddSingleton<MainViewModel>();
            serviceCollection.AddSingleton<VideoDeviceInfoService>();
            serviceCollection.AddSingleton<VideoDeviceConfigurationService>();
        }
    }
}
