namespace Peltalix.DI.Interfaces
{
    /// <summary>
    /// Called by the context when it is destroyed.
    /// </summary>
    public interface IDisposable
    {
        void Dispose();
    }
}
