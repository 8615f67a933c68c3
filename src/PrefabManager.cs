/*
 * Caches prefabs loaded from Resources by path so repeated lookups skip loading. Entries can be
 * preloaded in bulk, removed by name or cleared all at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrefabManager : MonoBehaviour {

	public static PrefabManager instance;

    Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	void Awake(){
		instance = this;
	}

    GameObject LoadPrefab(string name) {
		Object p = Resources.Load<GameObject>(name);

		if (p == null)
			return null;

		return (GameObject)p;
    }

	/// <summary>
	/// Only successful loads are cached, so a missing name is tried again on every call and returns
	/// null.
	/// </summary>
	public GameObject getPrefab(string name) {
        if (prefabs.ContainsKey(name)) {
            return prefabs[name];
        }
        GameObject prefab = LoadPrefab(name);
        if (prefab) {
            prefabs[name] = prefab;
        }
        return prefab;
    }

	public void preloadPrefabs(List<string> list) {
		foreach (string name in list) {
			getPrefab(name);
		}
	}

    /// <summary>
    /// Removes cache entries only; names not in the cache are ignored, and the next getPrefab loads
    /// them again.
    /// </summary>
    public void unloadPrefabs(List<string> list) {
        foreach (string name in list) {
            prefabs.Remove(name);
        }
    }

    public void clearCache() {
        prefabs.Clear();
    }
}
