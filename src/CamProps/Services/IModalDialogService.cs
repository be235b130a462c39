/*
 * Shows WPF windows or Win32 common dialogs modally and asynchronously, each returning a bool
 * result.
 */
using System.Threading.Tasks;
using System.Windows;

using Microsoft.Win32;

namespace Cyteno.CamProps.Services
{
    public interface IModalDialogService
    {
        Task<bool> ShowDialogAsync<TDialog>() where TDialog : Window, new();

        Task<bool> ShowDialogAsync(Window dialog);

        Task<bool> ShowDialogAsync(CommonDialog dialog);
    }
}
