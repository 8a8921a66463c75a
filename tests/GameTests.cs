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
    /// <summary>
    /// Registers the scenes once, before any test calls EngineHost.Load, because a static
    /// constructor runs before the class's first member is used.
    /// </summary>
    static GameTests() => Scenes.Register();

    /// <summary>
    /// The condition never holds, so this always steps the full round(seconds * 60) frames;
    /// Wait(2.6f) runs 156 frames of 1/60 s.
    /// </summary>
    static void Wait(float seconds) => Until(() => false, seconds);

    /// <summary>
    /// Checks the condition before each frame and stops as soon as it holds. The last check comes
    /// after the final frame, so a state reached on the last step still counts; Until(c, 7) steps
    /// at most 420 frames and checks up to 421 times.
    /// </summary>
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

    /// <summary>
    /// First throws when no object has the name, so a missing object fails the test at this call.
    /// Tests use this for objects whose activeSelf they expect to be false, and GameObject.Find
    /// only to see whether a scene's root object exists.
    /// </summary>
    static GameObject Named(string name) => EngineHost.objects.First(o => o.name == name);

    /// <summary>
    /// Looked up again on every access, so after a scene reload it returns the new scene's player.
    /// </summary>
    static PlayerController Player => UnityEngine.Object.FindObjectOfType<PlayerController>();

    static GameObject Creature => Named("NastyLittleMan(Clone)");

    /// <summary>
    /// The Vector2 is boxed into the InputValue. Get&lt;Vector2&gt;() unboxes it, and asking for
    /// any other struct type throws InvalidCastException.
    /// </summary>
    static void Send(string message, float x, float y) => Player.SendMessage(message, new InputValue(new Vector2(x, y)));

    static void Walk(float x, float y, float seconds)
    {
        // One message keeps the player moving over every following frame, so the zero message is
        // what ends the walk. At the 2.5 units per second checked below, Walk(1, 0, 1.6f) covers 4
        // units.
        Send("OnMove", x, y);
        Wait(seconds);
        Send("OnMove", 0, 0);
    }

    // One frame of 1/60 s with a mouse delta that turns the view by that many degrees.
    static void Turn(float degrees)
    {
        // Four mouse units make one degree, so Turn(90) sends an x delta of 360.
        Send("OnMouseLook", degrees * 4, 0);
        EngineHost.Frame(1 / 60f);
    }

    /// <summary>
    /// The check uses straight-line distance, so the tolerance bounds the whole offset and not each
    /// axis separately.
    /// </summary>
    static void AssertNear(Vector3 expected, Vector3 actual, float tolerance = 0.05f) =>
        Assert.True(Vector3.Distance(expected, actual) < tolerance, $"expected {expected}, got {actual}");

    // With its spawn point behind the player, the creature appears; turned to face it, the player is
    // caught, and the creature is gone again 3 s later.
    static void Catch()
    {
        Assert.True(Until(() => Creature.activeSelf, 7));
        Turn(180);
        Assert.True(Until(() => !Creature.activeSelf, 12));
        // Turning back restores the first heading, so each Catch in a row starts facing the same
        // way.
        Turn(180);
    }

    [Fact]
    public void MainMenuIgnoresKeysUntilArtAndTitleAreOpaque()
    {
        EngineHost.Load("MainMenu");
        Wait(1);
        // At 1 s the art and title are still fading in, so this press must not leave the menu; the
        // Menu check at 3.6 s shows it did not.
        EngineHost.Press(KeyCode.Space);
        Wait(2.6f);
        Assert.NotNull(GameObject.Find("Menu"));
        Assert.True(Named("Art").GetComponent<Image>().color.a >= 1);
        Assert.True(Named("Title").GetComponent<TextMeshProUGUI>().color.a >= 1);
        EngineHost.Press(KeyCode.Space);
        Wait(0.1f);
        // The scene changes only at the end of a frame, so the test waits 6 frames instead of
        // checking at once.
        Assert.NotNull(GameObject.Find("Intro"));
    }

    [Fact]
    public void IntroShowsItsCaptionsInOrderThenLoadsTheGame()
    {
        EngineHost.Load("IntroCutscene");
        TextMeshProUGUI message = Named("Message").GetComponent<TextMeshProUGUI>();
        List<string> captions = new List<string>();
        Wait(0.1f);
        Assert.True(Until(() =>
        {
            // A caption is added only when it is shown and differs from the last one added, so a
            // caption that stays up for many frames counts once.
            if (message.gameObject.activeSelf && captions.LastOrDefault() != message.text)
            {
                captions.Add(message.text);
            }
            return GameObject.Find("Player") != null;
        }, 21));
        Assert.Equal(new[] { "His spirit...\nNo longer contained...", "His vessel broken...", "Repair it!\nBanish him!" }, captions);
    }

    [Fact]
    public void PlayerWalksAlongTheViewTurnsAndStopsWhilePaused()
    {
        EngineHost.Load("GameScene");
        Walk(0, 1, 1);
        // One second of forward input from the origin moves 2.5 units along +z.
        AssertNear(new Vector3(0, 0, 2.5f), Player.transform.position);
        Turn(90);
        Walk(0, 1, 1);
        // After a 90 degree turn the same forward input moves along +x, giving (2.5, 0, 2.5).
        AssertNear(new Vector3(2.5f, 0, 2.5f), Player.transform.position);
        Assert.Equal(90, Camera.main.transform.rotation.eulerAngles.y, 1);
        Assert.Equal(90, Player.transform.rotation.eulerAngles.y, 1);

        Send("OnMouseLook", 0, -1000);
        Wait(0.1f);
        // A large downward delta leaves the pitch at 85 degrees.
        Assert.Equal(85, Camera.main.transform.rotation.eulerAngles.x, 1);

        // A look override that ends pitched upward hands that pitch on to manual look.
        Player.lookOverride = () => Camera.main.transform.position + new Vector3(1, 1, 0);
        Wait(1);
        Player.lookOverride = null;
        Turn(0);
        // The override aimed 45 degrees upward at (1, 1, 0) from the camera, which reads as euler
        // x 315. The zero-delta frame before the check keeps that pitch.
        Assert.Equal(315, Camera.main.transform.rotation.eulerAngles.x, 1);

        Player.SendMessage("MessageDie");
        Send("OnMove", 0, 1);
        Turn(90);
        Wait(2);
        // After MessageDie, two seconds of forward input and a 90 degree turn change neither
        // position nor yaw.
        AssertNear(new Vector3(2.5f, 0, 2.5f), Player.transform.position);
        Assert.Equal(90, Camera.main.transform.rotation.eulerAngles.y, 1);
    }

    [Fact]
    public void EffigiesArePickedUpPlacedInTurnAndTheLastWins()
    {
        EngineHost.Load("GameScene");
        GameObject first = Named("Effigy1"), second = Named("Effigy2");
        // Four units along +x reach the first effigy at (4, 0.5, 0), which then follows the Hand.
        Walk(1, 0, 1.6f);
        Assert.False(first.transform.Find("Flare").gameObject.activeSelf);
        Assert.True(Named("Path Light").activeSelf);
        AssertNear(Named("Hand").transform.position, first.transform.position);
        Assert.False(second.activeSelf);

        Walk(0, 1, 1.6f);
        // Four units along +z carry the effigy to where it ends up placed.
        AssertNear(new Vector3(3.7f, 1, 4), first.transform.position);
        Assert.True(second.activeSelf);
        Walk(-1, 0, 3.2f);
        Assert.False(Named("Whisper").activeSelf);
        Walk(1, 0, 3.2f);
        AssertNear(new Vector3(4.3f, 1, 4), second.transform.position);
        Wait(1.5f);
        Assert.InRange(Named("Fade").GetComponent<Image>().color.a, 0.3f, 0.7f);
        // Fade is half done 1.5 s after the second placement, and the Ending scene follows within
        // 2 s more.
        Assert.True(Until(() => GameObject.Find("Ending") != null, 2));
    }

    [Fact]
    public void CreatureSpawnsOutOfViewMovesOnlyWhenSeenAndShrinksOnCatch()
    {
        EngineHost.Load("GameScene");
        Turn(180);
        // While facing away from the starting view for 7 s, the creature stays hidden.
        Wait(7);
        Assert.False(Creature.activeSelf);
        Turn(180);
        Assert.True(Until(() => Creature.activeSelf, 7));
        Walk(-1, 0, 1.6f);
        // From (-4, 0, 0) the Wall stands between the view and the creature.
        Turn(146.3f);
        Wait(5);
        // Five seconds with the Wall blocking the view leave the creature at (0, 0, -6).
        AssertNear(new Vector3(0, 0, -6), Creature.transform.position);

        Turn(-146.3f);
        Walk(1, 0, 1.6f);
        Turn(180);
        Assert.True(Until(() => Player.transform.localScale.x < 1, 8));
        Wait(1.1f);
        Assert.Equal(0.7f, Player.transform.localScale.x, 3);
        // One catch scales the player to 0.7 and the move speed to 2.5 * 0.7 = 1.75.
        Assert.Equal(2.5f * 0.7f, Player.currentMoveSpeed, 3);
    }

    [Fact]
    public void FourthCatchKillsAndResetsTheSceneAndTheCreatureCatchesAgain()
    {
        EngineHost.Load("GameScene");
        Walk(1, 0, 1.6f);
        Walk(0, 1, 1.6f);
        Walk(-1, 0, 3.2f);
        Walk(1, 0, 1.6f);
        // This route ends at the origin, with the first effigy placed and the second taken up and
        // returned.
        Walk(0, -1, 1.6f);
        Assert.True(Named("Effigy1").GetComponent<Effigy>().IsPlaced());
        Assert.False(Named("Whisper").activeSelf);
        Catch();
        Catch();
        Catch();
        Assert.Equal(0.3f, Player.transform.localScale.x, 3);

        Assert.True(Until(() => Creature.activeSelf, 7));
        Turn(180);
        TextMeshProUGUI message = Named("Message").GetComponent<TextMeshProUGUI>();
        // On the fourth catch the death caption appears, and the scene resets once movement is no
        // longer paused.
        Assert.True(Until(() => message.gameObject.activeSelf && message.text == "You died! Try again!", 12));
        Assert.True(Until(() => !Player.IsMovementPaused(), 8));
        AssertNear(Vector3.zero, Player.transform.position);
        Assert.Equal(Vector3.one, Player.transform.localScale);
        // The effigy is back at its starting point (4, 0.5, 0); the looser 0.15 tolerance allows
        // for the effect that moves it.
        AssertNear(new Vector3(4, 0.5f, 0), Named("Effigy1").transform.position, 0.15f);
        Assert.False(Named("Effigy2").activeSelf);
        Assert.True(Named("Whisper").activeSelf);

        Catch();
        // After the reset a single catch gives 0.7 again, so the catch count starts over.
        Assert.Equal(0.7f, Player.transform.localScale.x, 3);
    }

    [Fact]
    public void EndingFadesShakesFlashesShowsCreditsAndRReturnsToTheMenu()
    {
        EngineHost.Load("EndCutscene");
        Image fade = Named("Fade").GetComponent<Image>();
        GameObject spirit = Named("Spirit");
        Wait(0.5f);
        Assert.InRange(fade.color.a, 0.3f, 0.7f);
        Wait(2.4f);
        // By 2.9 s the spirit has been moved more than 0.5 units from (0, 1.6, 0).
        Assert.True(Vector3.Distance(new Vector3(0, 1.6f, 0), spirit.transform.position) > 0.5f);
        // A red channel of 1 marks the white flash, not the black fade.
        Assert.True(Until(() => fade.gameObject.activeSelf && fade.color.r == 1 && fade.color.a > 0.5f, 1));
        Assert.True(Until(() => !spirit.activeSelf, 3));
        Assert.True(Until(() => Named("See You").activeSelf, 6));
        Assert.Equal(Color.black, fade.color);
        Assert.False(Named("Credits").activeSelf);
        Assert.True(Until(() => Named("Credits").activeSelf, 2.5f));
        EngineHost.Press(KeyCode.R);
        Wait(0.1f);
        Assert.NotNull(GameObject.Find("Menu"));
    }

    [Fact]
    public void SceneUIIgnoresAFadeWhileOneRunsAndEndsHiddenOrClearWhite()
    {
        EngineHost.Load("GameScene");
        Wait(0.1f);
        SceneUI ui = UnityEngine.Object.FindObjectOfType<SceneUI>();
        bool black = false, ignored = false;
        ui.FadeToBlack(() => black = true, 1);
        // It starts while the black fade is running, so its callback must never run.
        ui.FadeToTransparent(() => ignored = true, 1);
        Wait(1.1f);
        Assert.True(black);
        // The player's own FadeToTransparent, from 2 s to 5 s.
        Wait(4);
        Assert.False(ignored);
        Assert.False(ui.fadeToBlack.activeSelf);
        ui.FlashToTransparent(null, 0.5f);
        Wait(0.6f);
        Assert.False(ui.fadeToBlack.activeSelf);
        // A flash ends with the panel hidden and its colour left at clear white.
        Assert.Equal(new Color(1, 1, 1, 0), ui.fadeToBlack.GetComponent<Image>().color);
    }

    [Fact]
    public void EffectsBobFlickerFaceTheCameraTurnScrollShadeAndFollowTheIntroCamera()
    {
        EngineHost.Load("GameScene");
        Transform candle = Named("Candle").transform, flame = Named("Flame").transform, flare = Named("Effigy1").transform.Find("Flare");
        // Until returns false only if, for all 3 s, the candle stays within 0.5 of y = 1 and the
        // flame's y scale stays between 0.16 and 0.2.
        Assert.False(Until(() => Math.Abs(candle.position.y - 1) > 0.5f || flame.localScale.y < 0.16f || flame.localScale.y > 0.2f, 3));
        Assert.NotEqual(1f, candle.position.y);
        // With candleFloats false the candle keeps its position exactly.
        candle.GetComponent<CandleBob>().candleFloats = false;
        Vector3 held = candle.position;
        Wait(1);
        Assert.Equal(held, candle.position);

        Assert.Equal(270, flare.rotation.eulerAngles.y, 0);
        Turn(45);
        // The flare's yaw follows the camera's yaw, moving from 270 to 315 after a 45 degree turn.
        Assert.Equal(315, flare.rotation.eulerAngles.y, 0);
        Assert.True(Quaternion.Angle(Quaternion.identity, Named("Ring").transform.rotation) > 10);
        Vector2 offset = Named("Water").GetComponent<Renderer>().material.mainTextureOffset;
        // The x offset scrolls at about 5 units per second of game time.
        Assert.InRange(offset.x, 5 * (Time.time - 0.021f), 5 * Time.time);
        Wait(1);
        Assert.True(Named("Water").GetComponent<Renderer>().material.mainTextureOffset.y > offset.y + 4.9f);
        Color[] colors = Named("Shrine").GetComponent<MeshFilter>().sharedMesh.colors;
        // The shrine's four vertex colours step from blue to red in quarters.
        Assert.Equal(new[] { Color.blue, new Color(0.25f, 0, 0.75f), new Color(0.5f, 0, 0.5f), new Color(0.75f, 0, 0.25f) }, colors);

        EngineHost.Load("IntroCutscene");
        Wait(0.1f);
        // A second scene loaded in the same test still moves the main camera onto the Intro
        // Camera.
        AssertNear(Named("Intro Camera").transform.position, Camera.main.transform.position);
    }
}
