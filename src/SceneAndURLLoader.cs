/*
 * Loads a named scene after turning off the pause menu found among its children in Awake, and
 * opens web addresses.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneAndURLLoader : MonoBehaviour {

    PauseMenu m_PauseMenu;

    void Awake ()
    {
        m_PauseMenu = GetComponentInChildren<PauseMenu>();
    }

	public void SceneLoad(string sceneName)
    {
        m_PauseMenu.MenuOff();
        SceneManager.LoadScene(sceneName);
    }

    public void LoadURL(string url)
    {
        Application.OpenURL(url);
    }
}
