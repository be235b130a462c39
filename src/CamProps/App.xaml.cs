/*
 * Sets logging and UI culture from saved settings while the application object is built. At
 * Startup it upgrades old settings, builds the dependency-injection container, resolves the main
 * window and view model, loads device data and shows the window. The view model, restarter and
 * settings service are kept in fields because OnExit uses them to save settings, dispose the view
 * model and restart when asked. Main shows a splash screen before creating the app.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows;
using Cyteno.CalriRex.Services;
using Cyteno.CamProps.Helpers;
using Cyteno.CamProps.Properties;
using Cyteno.CamProps.Services;
using Cyteno.CamProps.ViewModels;
using Cyteno.CamProps.Windows;
using Application = System.Windows.Application;

namespace Cyteno.CamProps
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public const String ApplicationName = "CamProps";


        private readonly ServiceCollection _serviceCollection = new();

        private MainViewModel _mainViewModel;
        private String _culture;
        private IApplicationRestarter _applicationRestarter;
        private IUserSettingsService _userSettingsService;


        public App() : base()
        {
            Logger.IsLoggingEnabled = Settings.Default.LoggingEnabled;
            String loggingDirectory = Settings.Default.LoggingDirectory;

            // An empty or whitespace directory falls back to the desktop, and that fallback is
            // written back into the settings.
            if (String.IsNullOrWhiteSpace(loggingDirectory) == true)
            {
                loggingDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                Settings.Default.LoggingDirectory = loggingDirectory;
            }
            Logger.LoggingDirectory = loggingDirectory;


            _culture = Settings.Default.Culture;
            // Empty or "auto" in any casing takes the language of the current UI culture, so an
            // English system yields "en". The culture is applied here, before any window exists.
            if (String.IsNullOrEmpty(_culture) == true ||
                String.Equals(_culture, "auto", StringComparison.OrdinalIgnoreCase) == true)
            {
                _culture = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            }
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(_culture);


            // First-chance notifications fire for every thrown exception, including ones caught
            // later.
            AppDomain.CurrentDomain.FirstChanceException += HandleExceptionNotification;
            Startup += HandleApplicationStartup;
        }

        private void HandleExceptionNotification(Object sender, FirstChanceExceptionEventArgs e)
        {
            Logger.LogFirstChanceException(e.Exception);
        }


        private void HandleApplicationStartup(Object sender, StartupEventArgs e)
        {
            // Look-up settings from prev version
            if (Settings.Default.UpgradeSettingsOnStartup == true)
            {
                // Upgrade copies values from earlier settings; clearing the flag and saving makes
                // this happen once.
                Settings.Default.Upgrade();
                Settings.Default.UpgradeSettingsOnStartup = false;
                Settings.Default.Save();
            }


            _serviceCollection.AddSingleton<MainWindow>();
            // The factory returns the MainWindow singleton, so both registrations resolve to the
            // same instance.
            _serviceCollection.AddSingleton<IApplicationWindowProvider>(provider => provider.GetService<MainWindow>());


            Dependencies.AddCommands(_serviceCollection);
            Dependencies.AddServices(_serviceCollection);
            Dependencies.AddViewModels(_serviceCollection);

            ServiceProvider serviceProvider = _serviceCollection.BuildServiceProvider();
            MainWindow    mainWindow    = GetRequiredService<MainWindow>(serviceProvider);
            _mainViewModel        = GetRequiredService<MainViewModel>(serviceProvider);
            _mainViewModel.CurrentCulture = _culture;
            _applicationRestarter = GetRequiredService<IApplicationRestarter>(serviceProvider);
            _userSettingsService      = GetRequiredService<IUserSettingsService>(serviceProvider);

            // The device list is refreshed and configurations loaded before the saved device name
            // is selected.
            _mainViewModel.VideoDeviceInfoService.Refresh();

            _mainViewModel.VideoDeviceConfigurationService.SetConfigurationData(Settings.Default.DeviceConfigurations);


            _mainViewModel.VideoDeviceInfoService.SelectByName(Settings.Default.SelectedDeviceName);

            // The DataContext is set before Show so bindings resolve on the first display.
            mainWindow.DataContext = _mainViewModel;
            mainWindow.Show();
        }


        protected override void OnExit(ExitEventArgs e)
        {
            // base.OnExit raises the Exit event first; settings are saved next, and the restart
            // comes last.
            base.OnExit(e);

            _userSettingsService.Save();
            _mainViewModel.Dispose();

            if (_applicationRestarter.IsRestartRequested == true)
            {
                // Starts a new instance of the application after this one exits.
                System.Windows.Forms.Application.Restart();
            }
        }


        [STAThread]
        public static void Main()
        {
            var splashScreen = new SplashScreen("assets/camprops_splashscreen.png");
            // With autoClose true, the splash screen closes by itself once the application has
            // loaded.
            splashScreen.Show(true);

            var app = new App();
            app.InitializeComponent();
            app.Run();
        }


        [return: NotNull]
        private static T GetRequiredService<T>(ServiceProvider serviceProvider)
        {
            // Throws InvalidOperationException when T is not registered, so callers never receive
            // null.
            return serviceProvider.GetService<T>() ?? throw new InvalidOperationException("T not available");
        }
    }
}
