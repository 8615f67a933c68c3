/*
 * Takes all of its behaviour from ObstacleScript and declares no members.
 */
using UnityEngine.UI;
using UnityEngine;

public class LogoItScript : ObstacleScript
{
}
