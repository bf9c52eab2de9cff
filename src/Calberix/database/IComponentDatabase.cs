namespace Calberix.database
{
    /// <summary>
    /// A database asset seen without its element type: DatabaseQuery finds it by DatabaseID and
    /// reads its items and their fields by index.
    /// </summary>
    public interface IComponentDatabase
    {
        string DatabaseID { get; set; }
        int Count { get; }
        object GetItem(int index);
        object GetObjectFieldValue(int index, string fieldName);
    }
}
