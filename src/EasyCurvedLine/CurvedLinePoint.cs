/*
 * Holds per-point gizmo settings as public component fields, with no behavior.
 */
using UnityEngine;

namespace EasyCurvedLine
{
    public class CurvedLinePoint : MonoBehaviour
    {
        //Point gizmo.
        public bool showGizmo = false;
        public float gizmoSize;
        public Color gizmoColor;
    }
}
