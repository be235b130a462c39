/*
 * A WPF window that shows version text and holds a command for visiting a website, both stored as
 * dependency properties so they can be set or bound from outside. Its close button only closes the
 * window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cyteno.CamProps.Windows
{
    /// <summary>
    /// Interaction logic for AboutDialog.xaml
    /// </summary>
    public partial class AboutDialog : Window
    {
        public static readonly DependencyProperty VisitWebsiteCommandProperty =
            DependencyProperty.Register(nameof(VisitWebsiteCommand), typeof(ICommand), typeof(AboutDialog), new PropertyMetadata(null));
        /// <summary>
        /// The version text falls back to 1.0.0 when no caller sets it.
        /// </summary>
        public static readonly DependencyProperty VersionInfoProperty =
            DependencyProperty.Register(nameof(VersionInfo), typeof(String), typeof(AboutDialog), new PropertyMetadata("1.0.0"));

        public AboutDialog()
        {
            InitializeComponent();
        }

        public ICommand VisitWebsiteCommand
        {
            get { return (ICommand)base.GetValue(VisitWebsiteCommandProperty); }
            set { base.SetValue(VisitWebsiteCommandProperty, value); }
        }

        public String VersionInfo
        {
            get { return (String)base.GetValue(VersionInfoProperty); }
            set { base.SetValue(VersionInfoProperty, value); }
        }

        /// <summary>
        /// Closes without setting DialogResult, so a ShowDialog call on this window returns false.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
