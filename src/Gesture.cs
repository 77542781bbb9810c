/*
 * Bundles one gesture's type, start point and direction into a single value set by the
 * constructor.
 */
using UnityEngine;

public struct Gesture 
{
    public GestureType type;
    public Vector2 start;
    public Vector2 direction;

    public Gesture(GestureType type, Vector2 start, Vector2 direction)
    {
        this.type = type;
        this.start = start;
        this.direction = direction;
    }
}
