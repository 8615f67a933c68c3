/*
 * Holds references for a fuse: a renderer, a spark transform, path points, a ball and an on flag,
 * with no behaviour here.
 */
using UnityEngine;

public class FuseScript : MonoBehaviour
{

	public Renderer rend;
	public Transform spark;
	public Transform[] points;

	public BallScript ball;
	public bool fuseOn;

}
