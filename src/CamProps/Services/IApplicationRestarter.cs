namespace Cyteno.CamProps.Services
{
    /// <summary>
    /// Ends the application so that it starts again; App.OnExit reads IsRestartRequested.
    /// </summary>
    public interface IApplicationRestarter
    {
        void RequestRestart();

        bool IsRestartRequested { get; }
    }
}
