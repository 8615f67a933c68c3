using UnityEngine;

/// <summary>
/// Base of every screen: showing a view activates its game object, hiding deactivates it.
/// </summary>
public class ViewScript : MonoBehaviour
{
    public virtual void Awake()
    {
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
}
