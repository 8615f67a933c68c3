using UnityEngine;

/// <summary>
/// Form sent to the game's server.
/// </summary>
public class WWWFormWithChecksum : WWWForm
{
}
