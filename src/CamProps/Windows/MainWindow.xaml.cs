/*
 * Main window that also serves as IApplicationWindowProvider, exposing itself, its native handle
 * and methods that show or collapse InteractionCover. Its title carries the current version.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Cyteno.CamProps.Helpers;
using Cyteno.CamProps.Services;

namespace Cyteno.CamProps.Windows
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, IApplicationWindowProvider
    {
        private IntPtr? _windowHandle;


        public MainWindow()
        {
            this.InitializeComponent();
            Title = "CamProps " + VersionHelper.GetCurrentVersionAsMajorMinorRevision();
        }


        public Window Window => this;

        public IntPtr GetHandle()
        {
            // The handle is read on the first call and cached for later ones.
            return _windowHandle ??= new WindowInteropHelper(this).Handle;
        }


        public void LockInteractions()
        {
            this.InteractionCover.Visibility = Visibility.Visible;
        }

        public void UnlockInteractions()
        {
            this.InteractionCover.Visibility = Visibility.Collapsed;
        }
    }
}
