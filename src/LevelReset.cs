/*
 * Reloads the scene at index 0 of the loaded scenes when this object is clicked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class LevelReset : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick( PointerEventData data )
    {
        SceneManager.LoadScene(SceneManager.GetSceneAt(0).name);
    }

    // Update is called once per frame
    void Update ()
    {
		
	}
}
