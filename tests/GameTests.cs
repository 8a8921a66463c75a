// Runs the scripts on the engine stand-in through the example's scenes, in game time.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

// One class, so that the tests, which share the one engine, run one after another.
public class GameTests
{
    static GameTests() => Scenes.Register();

    static void Wait(float seconds) => Until(() => false, seconds);

    static bool Until(Func<bool> condition, float seconds)
    {
        for (int frame = 0; frame < Math.Round(seconds * 60); frame++)
        {
            if (condition())
            {
                return true;
            }
            EngineHost.Frame(1 / 60f);
        }
        return condition();
    }

    static GameObject Named(string name) => EngineHost.objects.First(o => o.name == name);

    static PlayerController Player => UnityEngine.Object.FindObjectOfType<PlayerController>();

    static GameObject Creature => Named("NastyLittleMan(Clone)");

    static void Send(string message, float x, float y) => Player.SendMessage(message, new InputValue(new Vector2(x, y)));

    static void Walk(float x, float y, float seconds)
    {
        Send("OnMove", x, y);
        Wait(seconds);
        Send("OnMove", 0, 0);
    }

    // One frame of 1/60 s with a mouse delta that turns the view by that many degrees.
    static void Turn(float degrees)
    {
        Send("OnMouseLook", degrees * 4, 0);
        EngineHost.Frame(1 / 60f);
    }

    static void AssertNear(Vector3 expected, Vector3 actual, float tolerance = 0.05f) =>
        Assert.True(Vector3.Distance(expected, actual) < tolerance, $"expected {expected}, got {actual}");

    // With its spawn point behind the player, the creature appears; turned to face it, the player is
    // caught, and the creature is gone again 3 s later.
    static void Catch()
    {
        Assert.True(Until(() => Creature.activeSelf, 7));
        Turn(180);
        Assert.True(Until(() => !Creature.activeSelf, 12));
        Turn(180);
    }

    [Fact]
    public void FourthCatchKillsAndResetsTheSceneAndTheCreatureCatchesAgain()
    {
        EngineHost.Load("GameScene");
        Walk(1, 0, 1.6f);
        Walk(0, 1, 1.6f);
        Walk(-1, 0, 1.6f);
        Walk(0, -1, 1.6f);
        Assert.True(Named("Effigy1").GetComponent<Effigy>().IsPlaced());
        Catch();
        Catch();
        Catch();
        Assert.Equal(0.3f, Player.transform.localScale.x, 3);

        Assert.True(Until(() => Creature.activeSelf, 7));
        Turn(180);
        TextMeshProUGUI message = Named("Message").GetComponent<TextMeshProUGUI>();
        Assert.True(Until(() => message.gameObject.activeSelf && message.text == "You died! Try again!", 12));
        Assert.True(Until(() => !Player.IsMovementPaused(), 8));
        AssertNear(Vector3.zero, Player.transform.position);
        Assert.Equal(Vector3.one, Player.transform.localScale);
        AssertNear(new Vector3(4, 0.5f, 0), Named("Effigy1").transform.position, 0.15f);
        Assert.False(Named("Effigy2").activeSelf);

        Catch();
        Assert.Equal(0.7f, Player.transform.localScale.x, 3);
    }
}
