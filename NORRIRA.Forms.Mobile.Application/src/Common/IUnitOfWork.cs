namespace NORRIRA.Forms.Mobile.Application.Common
{
    /// <summary>
    /// Hands out the repositories of the local database.
    /// </summary>
    public interface IUnitOfWork : IDisposable
    {
        IRepository<T> GetRepository<T>(bool outofScope = false);
    }
}
