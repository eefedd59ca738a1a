// Stand-in for the game's SimpleStunButton: a Component whose onClick is a property, as in the game.
using UnityEngine;
using UnityEngine.Events;

public class SimpleStunButton : Component
{
    public UnityEvent onClick { get; } = new();
}
