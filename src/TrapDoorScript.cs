/// <summary>
/// Hinged board obstacle; the base of CrossScript and SeeSawScript.
/// </summary>
public class TrapDoorScript : ObstacleScript
{
}
