/*
 * Class with no members, so it carries neither state nor behaviour.
 */
using UnityEngine;
using UnityEngine.Networking;

using DigIt;

public class RSPostServerNoChksum
{
}
