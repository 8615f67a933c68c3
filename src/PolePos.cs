/*
 * Plain data record that bundles a position, an axis vector, a height and a radius, each set once
 * by the constructor.
 */
using UnityEngine;

public class PolePos
{
    public Vector3 pos;
    public Vector3 axis;
    public float height;
    public float radius;
    public PolePos( Vector3 pos, Vector3 axis, float height, float radius )
    {
        this.pos = pos;
        this.axis = axis;
        this.height = height;
        this.radius = radius;
    }
}
