/// <summary>
/// Lazy singleton for plain classes; the instance is made on first use of I.
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T _instance;

    public static T I
    {
        get
        {
            if (_instance == null)
            {
                _instance = new T();
            }
            return _instance;
        }
    }
}
