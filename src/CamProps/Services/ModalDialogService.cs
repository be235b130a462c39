/*
 * Shows WPF windows and Win32 common dialogs modally over the application window and wraps the
 * nullable result in an already completed task.
 */
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Win32;

namespace Cyteno.CamProps.Services;

/// <summary>
/// Shows dialogs modally, owned by the application window. Only a true dialog result counts as
/// true.
/// </summary>
public class ModalDialogService : IModalDialogService
{
    private readonly IApplicationWindowProvider _applicationWindowProvider;

    public ModalDialogService( IApplicationWindowProvider applicationWindowProvider )
    {
        _applicationWindowProvider = applicationWindowProvider;
    }

    public Task<bool> ShowDialogAsync<TDialog>() where TDialog : Window, new()
    {
        return ShowDialogAsync( new TDialog() );
    }

    public Task<bool> ShowDialogAsync( Window dialog )
    {
        dialog.Owner = _applicationWindowProvider.Window;
        // ShowDialog returns bool?, and both false and null become false.
        return Task.FromResult( dialog.ShowDialog() == true );
    }

    public Task<bool> ShowDialogAsync( CommonDialog dialog )
    {
        var owner = _applicationWindowProvider.Window;
        // Without an application window the common dialog is shown with no owner.
        return Task.FromResult( ( owner == null ? dialog.ShowDialog() : dialog.ShowDialog( owner ) ) == true );
    }
}
