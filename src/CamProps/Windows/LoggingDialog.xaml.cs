/*
 * A WPF dialog for a logging on/off flag and a log directory, both kept in dependency properties
 * that the caller can read after the dialog closes. It implements the WinForms IWin32Window
 * interface by returning its own native handle, so a WinForms FolderBrowserDialog can be shown
 * with this WPF window as its owner. The folder browser opens at the nearest existing folder above
 * the current directory. OK sets DialogResult to true.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using WForms = System.Windows.Forms;
using WInterop = System.Windows.Interop;

namespace Cyteno.CamProps.Windows
{
    /// <summary>
    /// Interaction logic for LoggingDialog.xaml
    /// </summary>
    public partial class LoggingDialog : Window, WForms.IWin32Window
    {
        public static readonly DependencyProperty IsLoggingEnabledProperty =
            DependencyProperty.Register(nameof(IsLoggingEnabled), typeof(Boolean), typeof(LoggingDialog), new PropertyMetadata(false));
        public static readonly DependencyProperty LoggingDirectoryProperty =
            DependencyProperty.Register(nameof(LoggingDirectory), typeof(String), typeof(LoggingDialog), new PropertyMetadata(null));

        /// <summary>
        /// Holds the native window handle after it is first looked up.
        /// </summary>
        private IntPtr? _windowHandle = null;

        private IntPtr GetHandle()
        {
            // The handle is looked up only once, and later calls reuse the stored value.
            if (!this._windowHandle.HasValue)
            {
                this._windowHandle = new WInterop.WindowInteropHelper(this).Handle;
            }
            return this._windowHandle.Value;
        }

        public LoggingDialog()
        {
            InitializeComponent();
        }

        public Boolean IsLoggingEnabled
        {
            get { return (Boolean)GetValue(IsLoggingEnabledProperty); }
            set { SetValue(IsLoggingEnabledProperty, value); }
        }

        public String LoggingDirectory
        {
            get { return (String)GetValue(LoggingDirectoryProperty); }
            set { SetValue(LoggingDirectoryProperty, value); }
        }

        private void HandleChooseFolderButtonClick(object sender, RoutedEventArgs e)
        {
            var fbd = new WForms.FolderBrowserDialog()
            {
                AutoUpgradeEnabled = true,
                ClientGuid = new Guid("43f8121d84f046eea784e1dddb3d3d64"),
                ShowNewFolderButton = true
            };

            // Walks up from the stored path until it finds a folder that exists. For example,
            // C:\logs\a\b with only C:\logs present gives C:\logs after two steps. A root with no
            // parent, or an exception from a bad path, gives null, and the browser keeps its own
            // start folder.
            String? outputDir = this.LoggingDirectory;
            while (outputDir != null)
            {
                try
                {
                    if (Directory.Exists(outputDir))
                    {
                        break;
                    }
                    else
                    {
                        outputDir = Directory.GetParent(outputDir)?.FullName;
                    }
                }
                catch
                {
                    outputDir = null;
                }
            }
            if(outputDir != null)
            {
                fbd.InitialDirectory = outputDir;
            }

            // Passing this as the owner uses the Handle property below. Cancelling leaves
            // LoggingDirectory unchanged.
            if (fbd.ShowDialog(this) == WForms.DialogResult.OK)
            {
                this.LoggingDirectory = fbd.SelectedPath;
            }
        }

        /// <summary>
        /// Meets the IWin32Window contract that WinForms dialogs need for their owner.
        /// </summary>
        public IntPtr Handle { get => this.GetHandle(); }

        private void HandleOkButtonClick(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it and makes
            // ShowDialog return true.
            this.DialogResult = true;
        }
    }
}
