/*
 * NextCamera activates only the next object in the list, wrapping back to the first after the
 * last, and the text label shows the active object's name.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraSwitch : MonoBehaviour
{
    public GameObject[] objects;
    public Text text;

    int m_CurrentActiveObject;

    void OnEnable()
    {
        text.text = objects[m_CurrentActiveObject].name;
    }

    public void NextCamera()
    {
        // Wraps around: with three objects, index 2 advances to 0.
        int nextactiveObject = m_CurrentActiveObject + 1 >= objects.Length ? 0 : m_CurrentActiveObject + 1;

        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].SetActive(i == nextactiveObject);
        }

        m_CurrentActiveObject = nextactiveObject;

        text.text = objects[m_CurrentActiveObject].name;
    }
}
