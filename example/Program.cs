// The host's part: starts a scene, runs the frame loop and takes typed commands from standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public static class Program
{
    const string Usage = "commands: wait S | key K | move X Y | look X Y | show NAME...";

    public static void Main(string[] args)
    {
        Scenes.Register();
        // Scenes.Register has to run first, because Load calls the builder stored under the name
        // and an unregistered name throws from the dictionary lookup. With no argument, the main
        // menu loads.
        EngineHost.Load(args.Length > 0 ? args[0] : "MainMenu");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Words are split on spaces with empty entries dropped. An empty line therefore gives
            // no words, matches no case and prints the usage.
            if (!Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
            {
                Console.WriteLine(Usage);
            }
        }
    }

    static bool Run(string[] words)
    {
        float x = 0, y = 0;
        // Both numbers are parsed up front with the invariant culture, so 1.5 reads the same in
        // any locale. numbers is true when the second word parses and there is either no third
        // word or it parses too; for example, move 1 2 gives x 1 and y 2.
        bool numbers = words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
            && (words.Length == 2 || float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y));
        switch (words.FirstOrDefault())
        {
            case "wait" when numbers && words.Length == 2:
                // Each frame is a fixed sixtieth of a second, so wait 0.5 runs 30 frames and a
                // negative time runs none.
                for (int frame = 0; frame < Math.Round(x * 60); frame++)
                {
                    EngineHost.Frame(1 / 60f);
                }
                return true;
            // The key name must match a KeyCode member exactly, including case, so key Space
            // parses and key space does not.
            case "key" when words.Length == 2 && Enum.TryParse(words[1], out KeyCode key):
                EngineHost.Press(key);
                return true;
            case "move" when numbers && words.Length == 3:
            case "look" when numbers && words.Length == 3:
                // The message goes to the first active PlayerController only. With none in the
                // scene, nothing is sent, but the command still counts as valid.
                UnityEngine.Object.FindObjectOfType<PlayerController>()?.SendMessage(words[0] == "move" ? "OnMove" : "OnMouseLook", new InputValue(new Vector2(x, y)));
                return true;
            case "show" when words.Length > 1:
                foreach (string name in words.Skip(1))
                {
                    Console.WriteLine(Describe(name));
                }
                return true;
        }
        return false;
    }

    /// <summary>The named object, active or not; a path such as Effigy2/Flare names a child, and _ stands for a space.</summary>
    static string Describe(string path)
    {
        string[] names = path.Replace('_', ' ').Split('/');
        // Every object of the scene is searched, inactive ones and children included, and the
        // first one made wins, so Flashlight names the top-level object rather than the player's
        // child.
        GameObject found = EngineHost.objects.FirstOrDefault(o => o.name == names[0]);
        foreach (string name in names.Skip(1))
        {
            found = found?.transform.Find(name)?.gameObject;
        }
        if (found == null)
        {
            return path + ": not found";
        }
        Transform t = found.transform;
        StringBuilder text = new StringBuilder($"{path}: active {found.activeInHierarchy}, position {t.position}, rotation {t.rotation.eulerAngles}, scale {t.localScale}");
        foreach (Component component in found.components)
        {
            text.Append(component switch
            {
                Image image => $", colour {image.color}",
                TextMeshProUGUI label => $", text \"{label.text.Replace("\n", "\\n")}\", colour {label.color}",
                Renderer renderer => $", texture offset {renderer.material.mainTextureOffset}",
                MeshFilter filter when filter.sharedMesh.colors.Length > 0 => $", vertex colours {filter.sharedMesh.colors[0]} to {filter.sharedMesh.colors[^1]}",
                Animator animator => $", animator state \"{animator.state}\", speed {animator.speed}, IsMoving {animator.GetBool("IsMoving")}",
                _ => ""
            });
        }
        return text.ToString();
    }
}
