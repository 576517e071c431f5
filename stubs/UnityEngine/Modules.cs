// A plain stand-in for the Unity engine's SceneManagement, EventSystems, UI and Input System
// namespaces, written so the scripts in src/ run outside it: only what they call, plus the host's
// part of pressing and releasing an action.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // Takes effect at the end of the frame.
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        public static Scene GetActiveScene() => new Scene { name = Engine.scene };
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current => FindObjectOfType<EventSystem>();
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public void Select() => EventSystems.EventSystem.current.SetSelectedGameObject(gameObject);
    }
}

namespace UnityEngine.InputSystem
{
    public class PlayerInput : MonoBehaviour
    {
        public InputActionAsset actions;
    }

    public class InputActionAsset
    {
        readonly Dictionary<string, InputAction> actions = new Dictionary<string, InputAction>();

        // Throws KeyNotFoundException for a name the asset lacks.
        public InputAction this[string actionNameOrId] => actions[actionNameOrId];

        // Reads the actions of every map of an .inputactions file.
        public static InputActionAsset FromJson(string json)
        {
            var asset = new InputActionAsset();
            foreach (var map in JsonDocument.Parse(json).RootElement.GetProperty("maps").EnumerateArray())
                foreach (var action in map.GetProperty("actions").EnumerateArray())
                {
                    var name = action.GetProperty("name").GetString();
                    asset.actions[name] = new InputAction(name);
                }
            return asset;
        }
    }

    public class InputAction
    {
        object value;
        public string name { get; }
        public event Action<CallbackContext> performed, canceled;

        public InputAction(string name) => this.name = name;
        public TValue ReadValue<TValue>() where TValue : struct => value is TValue v ? v : default;

        // The host's part: a control goes down with a value (a Vector2 for Move, 1 for a button), or back up.
        public void Press(object value)
        {
            this.value = value;
            performed?.Invoke(new CallbackContext { performed = true });
        }

        public void Release()
        {
            value = null;
            canceled?.Invoke(new CallbackContext { canceled = true });
        }

        public struct CallbackContext
        {
            public bool performed { get; internal set; }
            public bool canceled { get; internal set; }
        }
    }
}
