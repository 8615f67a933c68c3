using UnityEngine;

/// <summary>
/// While enabled, the camera keeps its offset to the target.
/// </summary>
public class MYCAMFOLLOW : MonoBehaviour
{
    public Transform target;
    public Vector3 offset;

    void LateUpdate()
    {
        transform.position = target.position + offset;
    }
}
