/*
 * Drives the plug-in through the stub game and checks what it changes. The static constructor
 * routes console output into one shared writer and runs Awake once. Each test's constructor then
 * builds new avatars and starts a fresh match. Tests act only through the game's entry points
 * (ApplyModifier, OnRealtimeModelReplaced, OnOpen, ActivateThrust). They read results from stub
 * fields, from the log, or from the lance's private field through Harmony's Traverse.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using HarmonyLib;
using MoreModifiers;
using Normal.Realtime;
using UnityEngine.InputSystem;
using Xunit;

// One class, so that no two tests run at once: the plug-in keeps its state in statics.
public class PluginTests {
    static readonly MoreModifiersPlugin Plugin = new MoreModifiersPlugin();
    /// <summary>
    /// Never cleared, so each test sees all earlier output. The checks for absent text hold only
    /// while no other test writes that text.
    /// </summary>
    static readonly StringWriter Log = new StringWriter();
    readonly Modifiers player, opponent;

    static PluginTests() {
        // Redirected before Awake, so output from Awake onward is captured.
        Console.SetOut(Log);
        Call("Awake");
    }

    public PluginTests() {
        Game.PlayerAvatar = new Avatar();
        Game.OpponentAvatar = new Avatar();
        player = Game.PlayerAvatar.User.Modifiers;
        opponent = Game.OpponentModifiers;
        // A fresh model gives every test base values and a full menu, whatever earlier tests
        // picked.
        NewMatch(true);
    }

    static void Call(string message) => typeof(MoreModifiersPlugin).GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Plugin, null);

    void NewMatch(bool fresh) => player.OnRealtimeModelReplaced(new RealtimeModel { isFreshModel = fresh });

    /// <summary>
    /// Only the object name is set, and the plug-in recognises its modifiers by that name.
    /// </summary>
    void Pick(string name) => player.ApplyModifier(new Modifier { name = name });

    static List<string> Menu(Avatar avatar) {
        new ModifiersMenu().OnOpen();
        return avatar.User.UnusedModifiers.ConvertAll(offered => offered.name);
    }

    static float Thrust(int times = 1) {
        var lance = new LanceAbility();
        for (int i = 0; i < times; i++) lance.ActivateThrust();
        return Traverse.Create(lance).Field("currentRetractDistance").GetValue<float>();
    }

    [Fact]
    public void F1LogsItsLineOnlyWhenPressed() {
        Keyboard.current = new Keyboard();
        Call("Update");
        Assert.DoesNotContain("F1 key pressed", Log.ToString());
        Keyboard.current.f1Key.wasPressedThisFrame = true;
        Call("Update");
        Assert.Contains("F1 key pressed", Log.ToString());
    }

    [Fact]
    public void MenuOffersTheFourAddedModifiersToBothSidesOnce() {
        var added = new[] { "Zoomies", "Erectile Dysfunction", "Built like a Wall", "Long Reach IV" };
        Assert.Equal(added, Menu(Game.PlayerAvatar));
        Assert.Equal(added, Menu(Game.OpponentAvatar));
    }

    [Fact]
    public void ZoomiesQuadruplesHorseSpeed() {
        Pick("Zoomies");
        Assert.Equal(4f, player.HorseSpeed);
    }

    [Fact]
    public void BuiltLikeAWallScalesTheShieldBySix() {
        Pick("Built like a Wall");
        Assert.Equal(6f, player.ShieldScale);
    }

    [Fact]
    public void ErectileDysfunctionTriplesTheOpponentsToolGravityAndDrift() {
        Pick("Erectile Dysfunction");
        // Picking it raises the opponent's gravity and drift to 3 and leaves the player's gravity
        // at 1.
        Assert.Equal((3f, 3f, 1f), (opponent.ToolGravity, opponent.ToolDrift, player.ToolGravity));
        opponent.ApplyModifier(new Modifier { name = "Erectile Dysfunction" });
        Assert.Equal((3f, 3f, 3f), (opponent.ToolGravity, player.ToolGravity, player.ToolDrift));
        // With no opponent avatar, OpponentModifiers is null. Picking again must not throw, and
        // the player's gravity stays at 3.
        Game.OpponentAvatar = null;
        Pick("Erectile Dysfunction");
        Assert.Equal(3f, player.ToolGravity);
    }

    [Fact]
    public void LongReachIVExtendsTheThrustByThreeAndCompounds() {
        Assert.Equal(1f, Thrust());
        Pick("Long Reach IV");
        // Reach goes from 1 to 4 after one pick and stays 4 over two thrusts of one lance, so the
        // bonus is not added per thrust.
        Assert.Equal(4f, Thrust(2));
        Pick("Long Reach IV");
        // A second pick gives 16, not 7: the reach is multiplied by four again rather than raised
        // by three.
        Assert.Equal(16f, Thrust());
    }

    [Fact]
    public void LongReachIVOnAnyoneButThePlayerChangesNothing() {
        opponent.ApplyModifier(new Modifier { name = "Long Reach IV" });
        Assert.Equal(1f, Thrust());
        Assert.Contains("Long Reach IV", Menu(Game.PlayerAvatar));
        // Even applied to the opponent, the name never reaches the game's own ApplyModifier.
        Assert.DoesNotContain("stock modifier Long Reach IV", Log.ToString());
    }

    [Fact]
    public void OnlyAFreshModelResetsTheBonusAndBringsConsumedModifiersBack() {
        Pick("Long Reach IV");
        Pick("Zoomies");
        NewMatch(false);
        // Neither a non-fresh model nor a null one resets anything.
        player.OnRealtimeModelReplaced(null);
        Assert.Equal(4f, Thrust());
        Assert.DoesNotContain("Zoomies", Menu(Game.OpponentAvatar));
        NewMatch(true);
        Assert.Equal(1f, Thrust());
        Assert.Contains("Zoomies", Menu(Game.OpponentAvatar));
    }

    [Fact]
    public void AStockNameReachesTheGamesApplyModifier() {
        Pick("Jousting");
        Assert.Contains("stock modifier Jousting", Log.ToString());
    }

    [Fact]
    public void ANullMenuListIsSkipped() {
        Game.OpponentAvatar.User.UnusedModifiers = null;
        // A null list on one side is passed over, and the other side still gets its four.
        Assert.Equal(4, Menu(Game.PlayerAvatar).Count);
    }
}
