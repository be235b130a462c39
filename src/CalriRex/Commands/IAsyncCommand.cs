/*
 * Adds an awaitable execution to ICommand for callers that need to know when the work completes.
 */
using System.Threading.Tasks;
using System.Windows.Input;

namespace Cyteno.CalriRex.Commands
{
    public interface IAsyncCommand : ICommand
    {
        Task ExecuteAsync(object parameter);
    }
}
