/*
 * Shared asset that loads scenes by name and tracks the current and previous scene names.
 * Single-scene loads replace the open scene, while LoadingLevel(string) adds a scene
 * asynchronously and UploadingLevel unloads the active one. After additive loads, SetActive or
 * SetPrevCurrent updates the tracked names. fromMap is a flag that other objects set before
 * loading.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[CreateAssetMenu(menuName = "Scenes/SO")]
public class ScenesManager : ScriptableObject
{
    public string homeScene;
    public string promoScene;
    public string genderSelectScene;
    public string globalMapScene;
    public string startLoadingScene;
    public string networkErrorScene;

    public List<string> gameScenes;

    /// <summary>
    /// previewScene always receives the old currentScene before currentScene changes.
    /// </summary>
    public string currentScene = string.Empty;
    public string previewScene = string.Empty;

    public bool fromMap = true;

    public AsyncOperation sceneAO;

    public float loadingLevel;

    public void LoadingHomeScene()
    {
        if (homeScene != null)
        {
            SceneManager.LoadScene(homeScene);
            previewScene = currentScene;
            currentScene = homeScene;
        }
    }

    public void LoadingSameScene()
    {
        SceneManager.LoadScene(currentScene);
    }
    public void LoadingGlobalMap()
    {
        if (globalMapScene != null)
        {
            fromMap = true;

            SceneManager.LoadScene(globalMapScene);
            previewScene = currentScene;
            currentScene = globalMapScene;
        }
    }

    public void LoadingLevel(int index)
    {
        // Loading the active scene again is skipped, so the tracked names also stay unchanged.
        if (SceneManager.GetActiveScene().name != gameScenes[index])
        {
            SceneManager.LoadScene(gameScenes[index]);
            previewScene = currentScene;
            currentScene = gameScenes[index];
        }
    }


    public AsyncOperation LoadingLevel(string sceneName)
    {
        // Additive load; the new scene does not become active until SetActive is called for it.
        sceneAO = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
        return sceneAO;
    }

    public AsyncOperation UploadingLevel()
    {
        sceneAO = SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
        return sceneAO;
    }

    public void SetActive(string name)
    {
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(name));
        previewScene = currentScene;
        currentScene = name;
    }

    public void SetPrevCurrent()
    {
        previewScene = currentScene;
        currentScene = SceneManager.GetActiveScene().name;
    }
}
