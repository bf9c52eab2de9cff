/*
 * On Start this component can show the loading screen, then registers NextScene as the
 * AssetBundleManager callback and starts initialization. When the callback runs, it can hide the
 * loading screen and switches to nextScene if one is set.
 */
using UnityEngine;

using Pathfinding.Serialization.JsonFx;

public class ResourceDatabaseAdd : MonoBehaviour {
    public string nextScene;
    public bool StartLoading = false;
    public bool EndLoading = false;

    void Start() {
        if (StartLoading) {
            LoadingScene.Activate();
        }
        AssetBundleManager._Instance.OnInitialized = NextScene;
        AssetBundleManager._Instance.Initiate(false);
    }

    /// <summary>
    /// Clears the callback so the manager no longer calls NextScene on this destroyed component.
    /// </summary>
    void OnDestroy() {
        AssetBundleManager._Instance.OnInitialized = null;
    }

    void NextScene() {
        if (EndLoading) {
            LoadingScene.Diactivate();
        }
        if (!string.IsNullOrEmpty(nextScene) && nextScene != string.Empty) {
            SceneManager.SwitchScene(nextScene);
        }
    }
}
