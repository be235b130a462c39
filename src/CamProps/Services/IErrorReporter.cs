/*
 * Asynchronously reports an error given as title, message and details text.
 */
using System.Threading.Tasks;

namespace Cyteno.CamProps.Services
{
    public interface IErrorReporter
    {
        Task ReportErrorAsync(string title, string message, string details);
    }
}
