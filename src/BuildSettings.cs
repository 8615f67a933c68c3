/*
 * Exposes build identity strings and a development-build flag through a static instance;
 * ExecuteInEditMode makes Awake assign that instance in the editor too.
 */
using UnityEngine;


[ExecuteInEditMode]
public class BuildSettings : MonoBehaviour {

    public string buildNumber = "";
    public static BuildSettings instance;
    public string version;
    public string identifier;
    public string versionWithBuildNumber;

    public static bool isDevelopmentBuild {
        get {
            return Debug.isDebugBuild;
        }
    }

    void Awake() {
        instance = this;
    }
}
