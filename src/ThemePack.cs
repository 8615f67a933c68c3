using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset holding every theme, loaded from Resources as "ThemePack".
/// </summary>
public class ThemePack : ScriptableObject
{
    public List<Theme> themeList = new List<Theme>();
}
