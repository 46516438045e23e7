namespace RalraLia
{
    /// <summary>
    /// A save module: GetData gives the object to store, SetData gets the stored JSON back, or
    /// null/empty when nothing is stored yet.
    /// </summary>
    public interface ISaveData
    {
        object GetData();
        void SetData(string data);
    }
}
