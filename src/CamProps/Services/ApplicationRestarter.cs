/*
 * Flags a restart request and then closes the window the provider holds, if there is one.
 */
namespace Cyteno.CamProps.Services;

public class ApplicationRestarter: IApplicationRestarter
{
    private readonly IApplicationWindowProvider _applicationWindowProvider;

    public ApplicationRestarter(IApplicationWindowProvider applicationWindowProvider)
    {
        _applicationWindowProvider = applicationWindowProvider;
    }
    public void RequestRestart()
    {
        // The flag is set before Close so that anything reacting to the window closing can already
        // see the request.
        IsRestartRequested = true;
        _applicationWindowProvider.Window?.Close();
    }

    public bool IsRestartRequested { get; private set; }
}
