// The host's part: the four scenes, built in code from the objects and fields that the scripts look up.
// Art and text that the game lacks are blank placeholders.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>Registers the four scenes under the names that the scripts load; each prints its name as it loads.</summary>
    public static void Register()
    {
        foreach ((string name, Action build) in new (string, Action)[] { ("MainMenu", MainMenu), ("IntroCutscene", Intro), ("GameScene", Game), ("EndCutscene", Ending) })
        {
            // Each builder is wrapped so the scene name prints before anything is built. Load
            // defers every Awake until the builder returns, so any output from Awake follows the
            // name.
            EngineHost.Register(name, () =>
            {
                Console.WriteLine(name);
                build();
            });
        }
    }

    static GameObject Make(string name, Vector3 position, Transform parent = null)
    {
        GameObject made = new GameObject(name);
        // The parent is set before the local position, so the position is taken relative to that
        // parent.
        made.transform.parent = parent;
        made.transform.localPosition = position;
        return made;
    }

    static T Add<T>(string name, Vector3 position, Transform parent = null) where T : Component, new() => Make(name, position, parent).AddComponent<T>();

    /// <summary>
    /// Every scene gets a camera at eye height at the origin. With a canvas, it also gets a SceneUI
    /// whose child Fade image, coloured black, and Message label fill its fields. The camera is
    /// returned for scenes that attach things to it.
    /// </summary>
    static Camera CameraAndCanvas(bool canvas)
    {
        Camera camera = Add<Camera>("Main Camera", new Vector3(0, 1.6f, 0));
        if (canvas)
        {
            SceneUI ui = Add<SceneUI>("Canvas", Vector3.zero);
            Image fade = Add<Image>("Fade", Vector3.zero, ui.transform);
            fade.color = Color.black;
            ui.fadeToBlack = fade.gameObject;
            ui.centerMessage = Add<TextMeshProUGUI>("Message", Vector3.zero, ui.transform);
        }
        return camera;
    }

    static void MainMenu()
    {
        CameraAndCanvas(false);
        MainMenu menu = Add<MainMenu>("Menu", Vector3.zero);
        menu.imageArt = Add<Image>("Art", Vector3.zero);
        menu.text = Add<TextMeshProUGUI>("Title", Vector3.zero);
    }

    static void Intro()
    {
        CameraAndCanvas(true);
        GameObject intro = Make("Intro", Vector3.zero);
        intro.AddComponent<Animator>();
        IntroCutscene cutscene = intro.AddComponent<IntroCutscene>();
        cutscene._introCamera = Add<Camera>("Intro Camera", new Vector3(0, 2, -5));
        cutscene._introCamera.gameObject.AddComponent<GrabIntroCamera>();
        cutscene._altarlight = Make("Altar Light", new Vector3(0, 2, 0));
    }

    static void Game()
    {
        Camera camera = CameraAndCanvas(true);
        // Hand is a child of the camera, so it keeps its offset to the right of, below and in
        // front of the view as the camera turns.
        Make("Hand", new Vector3(0.3f, -0.3f, 0.6f), camera.transform);
        Transform flashlight = Make("Flashlight", Vector3.zero).transform;

        GameObject player = Make("Player", Vector3.zero);
        player.AddComponent<CharacterController>();
        player.AddComponent<Animator>();
        PlayerController controller = player.AddComponent<PlayerController>();
        controller.camera = camera;
        controller.flashlight = flashlight;
        player.AddComponent<EffigyHandling>();
        player.AddComponent<Shrink>();
        Make("Eyes", new Vector3(0, 1.6f, 0), player.transform);
        // This is a second object named Flashlight, under the player. GameObject.Find and Describe
        // both return the top-level one made first, which is the one the controller holds.
        Make("Flashlight", new Vector3(0.3f, 1.4f, 0.2f), player.transform);

        Make("Altar", new Vector3(4, 0, 4)).AddComponent<Altar>();
        GameObject pathLight = Make("Path Light", new Vector3(4, 2, 2));
        // Path Light starts inactive and is listed in the first effigy's toggleActives below.
        pathLight.SetActive(false);
        // The second effigy is built first so the first can name it as nextEffigy. The two altar
        // slots sit 0.3 either side of the altar's x of 4, one unit up.
        Effigy second = Effigy("Effigy2", new Vector3(4.3f, 1, 4), new Vector3(-4, 0.5f, 4));
        second.toggleWhenPickedUp = new[] { Make("Whisper", new Vector3(-4, 2, 4)) };
        Effigy first = Effigy("Effigy1", new Vector3(3.7f, 1, 4), new Vector3(4, 0.5f, 0));
        first.isFirstEffigy = true;
        first.nextEffigy = second.gameObject;
        first.toggleActives = new[] { pathLight };

        // The creature is only the spawner's template: it is made well below the floor and
        // deactivated, so it gets no Start or Update calls itself.
        GameObject creature = Make("NastyLittleMan", new Vector3(0, -20, 0));
        creature.AddComponent<CharacterController>();
        creature.AddComponent<Animator>();
        creature.AddComponent<NastyLittleMan>();
        creature.SetActive(false);
        Add<NastySpawner>("Spawner", new Vector3(0, 0, -6)).myBoyPrefab = creature;
        // The wall is the only BoxCollider the builders make, so it is all a raycast can hit here.
        // Its box spans x -2.5 to -1.5, y 0 to 2 and z -3.5 to -2.5.
        Add<BoxCollider>("Wall", new Vector3(-2, 1, -3)).size = new Vector3(1, 2, 1);

        Transform candle = Add<CandleBob>("Candle", new Vector3(2, 1, 6)).transform;
        Add<FlameFlicker>("Flame", new Vector3(0, 0.3f, 0), candle).transform.localScale = new Vector3(0.1f, 0.2f, 0.1f);
        Add<ObjectRotate>("Ring", new Vector3(0, 3, 8));
        Add<Renderer>("Water", new Vector3(0, 0, 10)).gameObject.AddComponent<ScrollTexture>();
        MeshFilter shrine = Add<MeshFilter>("Shrine", new Vector3(-3, 0, 8));
        // The shrine mesh has four vertices and no colours, so Describe prints vertex colours only
        // once something has filled them.
        shrine.sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.up, Vector3.forward } };
        shrine.gameObject.AddComponent<VertexColors>();
    }

    static Effigy Effigy(string name, Vector3 altarSlot, Vector3 spawnPoint)
    {
        Effigy effigy = Add<Effigy>(name, altarSlot);
        effigy.spawnPosition = Make(name + " Spawn", spawnPoint).transform;
        effigy.flareEffect = Add<Billboard>("Flare", new Vector3(0, 0.5f, 0), effigy.transform).gameObject;
        // Both lists start empty rather than null; the game scene replaces some of them after this
        // returns.
        effigy.toggleActives = new GameObject[0];
        effigy.toggleWhenPickedUp = new GameObject[0];
        return effigy;
    }

    static void Ending()
    {
        // The camera is moved back to z -4 and keeps the identity rotation, so it faces along +z
        // toward the spirit, four units ahead at the same height.
        CameraAndCanvas(true).transform.position = new Vector3(0, 1.6f, -4);
        Add<FloatEffect>("Spirit", new Vector3(0, 1.6f, 0));
        EndCutscene ending = Add<EndCutscene>("Ending", Vector3.zero);
        ending.seeYou = Add<TextMeshProUGUI>("See You", Vector3.zero).gameObject;
        ending.creditsObject = Add<TextMeshProUGUI>("Credits", Vector3.zero).gameObject;
    }
}
