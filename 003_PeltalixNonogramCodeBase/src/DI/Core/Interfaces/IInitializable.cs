namespace Peltalix.DI.Interfaces
{
    /// <summary>
    /// Called once by the context after every registration has been injected.
    /// </summary>
    public interface IInitializable
    {
        void Initialize();
    }
}
