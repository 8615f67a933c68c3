/*
 * Exposes line segment size, a start width, an optional end width and gizmo display options as
 * public fields; it defines no behavior itself.
 */
using UnityEngine;

namespace EasyCurvedLine
{
    public class CurvedLineRenderer : MonoBehaviour
    {
        //Performance and render options.
        public float lineSegmentSize;
        public float lineWidth;
        public bool useCustomEndWidth = false;
        public float endWidth;

        //Debug Gizmos.
        public bool showGizmos = false;
        public float gizmoSize;
        public Color gizmoColor;
    }
}
