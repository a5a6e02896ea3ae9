// Plain stand-in of the engine's UI, event system and scene loading, written for this project's
// scripts; not the engine's code.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>A UI transform: anchoredPosition is the bottom-left corner in its parent's rectangle, in pixels.</summary>
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        public Rect rect { get { return new Rect(0f, 0f, sizeDelta.x, sizeDelta.y); } }

        /// <summary>The rectangle on the screen, origin at the bottom left.</summary>
        public Rect ScreenRect
        {
            get
            {
                Vector2 origin = parent is RectTransform p ? p.ScreenRect.position : Vector2.zero;
                return new Rect(origin.x + anchoredPosition.x, origin.y + anchoredPosition.y, sizeDelta.x, sizeDelta.y);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class RawImage : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem) { }
    }

    /// <summary>Finds the UI element under the pointer and hands it a left click.</summary>
    public class EventSystem : MonoBehaviour
    {
        GameObject pressed;

        public static EventSystem current { get; private set; }

        void OnEnable() { current = this; }

        void OnDestroy() { if (current == this) current = null; }

        public bool IsPointerOverGameObject() { return ElementUnderPointer() is not null; }

        /// <summary>The last active UI element (an image, a text or a click handler) whose rectangle holds the pointer.</summary>
        static GameObject ElementUnderPointer()
        {
            GameObject found = null;
            foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
            {
                if (go.transform is not RectTransform rt || !rt.ScreenRect.Contains(Input.mousePosition)) continue;
                if (go.GetComponent<UI.RawImage>() is not null || go.GetComponent<UI.Text>() is not null || go.GetComponent<IPointerClickHandler>() is not null)
                    found = go;
            }
            return found;
        }

        void Update()
        {
            if (Input.GetMouseButtonDown(0)) pressed = ElementUnderPointer();
            if (!Input.GetMouseButtonUp(0)) return;
            GameObject released = ElementUnderPointer();
            if (released is not null && released == pressed)
            {
                PointerEventData data = new PointerEventData(this) { position = Input.mousePosition };
                foreach (IPointerClickHandler handler in released.GetComponents<IPointerClickHandler>())
                    handler.OnPointerClick(data);
            }
            pressed = null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>Scenes are built by the host's builders, registered by name.</summary>
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string current;

        public static void AddScene(string sceneName, Action build) { builders[sceneName] = build; }

        /// <summary>Destroys the scene's objects but those kept by DontDestroyOnLoad and builds the named scene, at the end of the frame.</summary>
        public static void LoadScene(string sceneName) { EngineLoop.RequestScene(sceneName); }

        internal static void LoadNow(string sceneName)
        {
            if (!builders.TryGetValue(sceneName, out Action build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            current = sceneName;
            EngineLoop.Load(sceneName, build);
        }

        public static Scene GetSceneAt(int index) { return new Scene { name = current }; }
    }
}
