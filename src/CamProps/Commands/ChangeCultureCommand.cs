using Cyteno.CalriRex.Commands;
using Cyteno.CamProps.Properties;
using Cyteno.CamProps.Services;

namespace Cyteno.CamProps.Commands;

/// <summary>
/// Stores the culture name ("auto", "en", "de", ...) and restarts the program, which starts in
/// that language.
/// </summary>
public class ChangeCultureCommand : Command<string>
{
    private readonly IApplicationRestarter _applicationRestarter;

    public ChangeCultureCommand( IApplicationRestarter applicationRestarter )
    {
        _applicationRestarter = applicationRestarter;
    }

    protected override void DoExecute( string? culture )
    {
        Settings.Default.Culture = culture;
        _applicationRestarter.RequestRestart();
    }

    protected override bool DoCanExecute( string? culture )
    {
        return !string.IsNullOrEmpty( culture );
    }
}
