/*
 * An empty plain class with no fields or methods.
 */
using UnityEngine;

namespace EasyCurvedLine
{
    public class LineSmoother
    {
    }
}
