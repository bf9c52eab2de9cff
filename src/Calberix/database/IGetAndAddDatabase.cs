namespace Calberix.database
{
    /// <summary>
    /// A database asset read and filled with items of its own element type.
    /// </summary>
    public interface IGetAndAddDatabase<T>
    {
        int Count { get; }
        T Get(int index);
        void AddValue(T obj);
    }
}
