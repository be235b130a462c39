namespace Cyteno.CamProps.Services
{
    /// <summary>
    /// Stores what the user set up, so that the next start finds it again.
    /// </summary>
    public interface IUserSettingsService
    {
        void Save();
    }
}
