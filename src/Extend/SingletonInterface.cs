namespace Extend
{
    /// <summary>
    /// init is called once when the singleton is created.
    /// </summary>
    public interface SingletonInterface<T>
    {
        void init();
    }
}
