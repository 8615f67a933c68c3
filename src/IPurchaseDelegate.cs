/// <summary>
/// Empty class with no members, holding neither state nor behaviour.
/// </summary>
public class IPurchaseDelegate
{
}
