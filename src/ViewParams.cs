/// <summary>
/// ViewManager passes an instance, or null, to a new view's Setup.
/// </summary>
public class ViewParams
{
}
