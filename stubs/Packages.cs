// Stand-in for the engine's packages, not the packages: scene loading, UI image, TextMesh Pro text and the Input System.
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // As in the engine, the scene changes at the end of the frame.
        public static void LoadScene(string sceneName) => EngineHost.LoadAtEndOfFrame(sceneName);
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }
}

namespace UnityEngine.InputSystem
{
    public class InputValue
    {
        readonly object value;

        // For the host, which sends the player's input as messages.
        internal InputValue(object value) { this.value = value; }

        public T Get<T>() where T : struct => (T)value;
    }

    public class Gamepad
    {
        // No pad is connected here.
        public static Gamepad current => null;

        public void SetMotorSpeeds(float lowFrequency, float highFrequency) { }
    }
}
