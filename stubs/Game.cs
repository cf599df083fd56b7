// Stand-in for the game's own classes: only the members the plug-in uses.
using System.Collections.Generic;
using Normal.Realtime;
using UnityEngine;

/// <summary>
/// Game's static avatars lead through User to Modifiers and an unused-modifier list; ApplyModifier
/// here only logs the name.
/// </summary>
public class Modifier : ScriptableObject {
    public string Name, Dialogue;
    public bool IsConsumed, IsDebuff;
}

public class Modifiers {
    public float HorseSpeed = 1f, ShieldScale = 1f, ToolGravity = 1f, ToolDrift = 1f;

    public void ApplyModifier(Modifier modifier) {
        Debug.Log("Game applied stock modifier " + modifier.name);
    }

    public void OnRealtimeModelReplaced(RealtimeModel currentModel) { }
}

public class User {
    public Modifiers Modifiers = new Modifiers();
    public List<Modifier> UnusedModifiers = new List<Modifier>();
}

public class Avatar {
    public User User = new User();
}

public static class Game {
    public static Avatar PlayerAvatar, OpponentAvatar;
    public static Modifiers OpponentModifiers => OpponentAvatar?.User?.Modifiers;
}

public class LanceAbility {
    private bool isUsing;
    private float currentRetractDistance = 1f;

    public void ActivateThrust() {
        isUsing = true;
        Debug.Log("Lance thrust reaches " + currentRetractDistance);
    }
}

public class ModifiersMenu {
    public void OnOpen() { }
}
