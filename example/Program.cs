// Does the host's part: loads the plug-in as BepInEx does, then plays the game's calls.
using System;
using System.Reflection;
using MoreModifiers;
using Normal.Realtime;
using UnityEngine.InputSystem;

var plugin = new MoreModifiersPlugin();
Call("Awake");
// Keyboard.current is set and F1 marked as pressed before Update runs, so Update sees the press
// and writes its F1 line.
Keyboard.current = new Keyboard();
Keyboard.current.f1Key.wasPressedThisFrame = true;
Call("Update");

// Both avatars must exist before the menu opens, because opening it fills both sides' lists.
Game.PlayerAvatar = new Avatar();
Game.OpponentAvatar = new Avatar();
var player = Game.PlayerAvatar.User;
var menu = new ModifiersMenu();
player.Modifiers.OnRealtimeModelReplaced(new RealtimeModel { isFreshModel = true });
OpenMenu();
foreach (string name in args) {
    // An offered modifier with that name is used if there is one. Otherwise a bare one carrying
    // only the name is made, so stock names like Jousting still reach the game's ApplyModifier.
    var modifier = player.UnusedModifiers.Find(offered => offered.name == name) ?? new Modifier { name = name };
    if (modifier.IsConsumed) player.UnusedModifiers.Remove(modifier);
    player.Modifiers.ApplyModifier(modifier);
}
var lance = new LanceAbility();
lance.ActivateThrust();
lance.ActivateThrust();
Console.WriteLine($"Horse speed {player.Modifiers.HorseSpeed}, shield scale {player.Modifiers.ShieldScale}, "
    + $"opponent's tool gravity {Game.OpponentModifiers.ToolGravity} and drift {Game.OpponentModifiers.ToolDrift}");
// Lists the menu after the picks, then again after a fresh model brings consumed modifiers back.
OpenMenu();
player.Modifiers.OnRealtimeModelReplaced(new RealtimeModel { isFreshModel = true });
OpenMenu();

// GetMethod returns null for a name it cannot find, and Invoke on that null throws.
void Call(string message) => typeof(MoreModifiersPlugin).GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, null);

void OpenMenu() {
    menu.OnOpen();
    Console.WriteLine("Menu: " + string.Join(", ", player.UnusedModifiers.ConvertAll(offered => offered.Name)));
}
