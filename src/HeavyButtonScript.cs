/*
 * ObstacleScript subclass holding three part objects and an integer index, adding no behaviour.
 */
using UnityEngine;

public class HeavyButtonScript : ObstacleScript
{

	public GameObject leftCylinder;
	public GameObject rightCylinder;
	public GameObject midCube;

	public int buttonIndex;
}
