/// <summary>
/// Empty class with no members.
/// </summary>
public class ViewParam
{

}
