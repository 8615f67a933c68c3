/*
 * Holds a public Canvas reference and adds no behaviour of its own.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{
    public Canvas canvas;
}
