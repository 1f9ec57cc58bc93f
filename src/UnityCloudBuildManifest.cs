/*
 * Holds build details read from a Resources text asset when the runtime loads, which JsonUtility
 * parses into the public fields. Instance stays null when the asset is absent.
 */
using UnityEngine;

[System.Serializable]
public class UnityCloudBuildManifest
{
    public string scmCommitId;
    public string scmBranch;
    public string buildNumber;
    public string buildStartTime;
    public string projectId;
    public string bundleId;
    public string unityVersion;
    public string xcodeVersion;
    public string cloudBuildTargetName;

    public static UnityCloudBuildManifest Instance { get; private set; }

    [RuntimeInitializeOnLoadMethod]
    static void Load() {
        var manifest = Resources.Load("UnityCloudBuildManifest.json") as TextAsset;
        if (manifest == null) {
            Instance = null;
        }
        else {
            Instance = JsonUtility.FromJson<UnityCloudBuildManifest>(manifest.text);
        }
    }

    public static bool IsReleaseBuild {
        // False when there is no manifest. Otherwise true only when the build target name begins
        // with Release.
        get { return Instance != null && Instance.cloudBuildTargetName.StartsWith("Release"); }
    }
}
