/*
 * Pairs a position with a direction and flags whether it collided.
 */
using UnityEngine;

public class PosDir
{
	public Vector3 pos, dir;
	public bool didCollide = false;

	public PosDir(Vector3 pos, Vector3 dir)
	{
		this.pos = pos;
		this.dir = dir;
	}
}
