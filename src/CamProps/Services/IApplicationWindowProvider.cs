/*
 * Exposes the main window, its dispatcher and a native handle, plus calls that lock and unlock
 * user interaction.
 */
using System.Windows;
using System.Windows.Threading;

namespace Cyteno.CamProps.Services
{
    public interface IApplicationWindowProvider
    {
        Window? Window { get; }

        Dispatcher? Dispatcher { get; }

        nint GetHandle();

        void LockInteractions();

        void UnlockInteractions();
    }
}
