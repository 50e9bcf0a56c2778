namespace Abfallratgeber.Interfaces.Services
{
    /// <summary>The root that bundled files are loaded from.</summary>
    public interface IBaseUrl
    {
        string Get();
    }
}
