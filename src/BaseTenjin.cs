/*
 * Declares an empty MonoBehaviour with no members of its own.
 */
using UnityEngine;

public class BaseTenjin : MonoBehaviour
{
   
}
