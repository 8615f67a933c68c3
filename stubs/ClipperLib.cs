// Stand-in for the ClipperLib polygon clipping library that GameManager imports: the members it
// calls, handing the clipping itself on to the Clipper2 package.
using System;
using System.Collections.Generic;
using System.Linq;
using Clipper2Lib;

namespace ClipperLib
{
    public struct IntPoint
    {
        public long X, Y;
        public IntPoint(long x, long y) { X = x; Y = y; }
        /// <summary>
        /// Rounds to the nearest integer, whereas ClipperLib's double constructor truncates toward
        /// zero.
        /// </summary>
        public IntPoint(double x, double y) { X = (long)Math.Round(x); Y = (long)Math.Round(y); }
    }

    public enum PolyType { ptSubject, ptClip }
    public enum ClipType { ctIntersection, ctUnion, ctDifference, ctXor }
    public enum PolyFillType { pftEvenOdd, pftNonZero, pftPositive, pftNegative }

    public class Clipper
    {
        readonly Paths64 subject = new Paths64();
        readonly Paths64 clip = new Paths64();

        static Paths64 ToPaths(IEnumerable<List<IntPoint>> paths)
            => new Paths64(paths.Select(p => new Path64(p.Select(q => new Point64(q.X, q.Y)))));

        static List<List<IntPoint>> FromPaths(Paths64 paths)
            => paths.Select(p => p.Select(q => new IntPoint(q.X, q.Y)).ToList()).ToList();

        static FillRule Rule(PolyFillType fill)
            => fill == PolyFillType.pftNonZero ? FillRule.NonZero : fill == PolyFillType.pftPositive ? FillRule.Positive
                : fill == PolyFillType.pftNegative ? FillRule.Negative : FillRule.EvenOdd;

        /// <summary>
        /// The closed flag is ignored, and true comes back even when no path was added, where
        /// ClipperLib returns false.
        /// </summary>
        public bool AddPaths(List<List<IntPoint>> paths, PolyType polyType, bool closed)
        {
            (polyType == PolyType.ptSubject ? subject : clip).AddRange(ToPaths(paths));
            return true;
        }

        public bool Execute(ClipType clipType, List<List<IntPoint>> solution)
        {
            Clipper2Lib.ClipType type = clipType == ClipType.ctIntersection ? Clipper2Lib.ClipType.Intersection
                : clipType == ClipType.ctUnion ? Clipper2Lib.ClipType.Union
                : clipType == ClipType.ctDifference ? Clipper2Lib.ClipType.Difference : Clipper2Lib.ClipType.Xor;
            solution.Clear();
            solution.AddRange(FromPaths(Clipper2Lib.Clipper.BooleanOp(type, subject, clip, FillRule.EvenOdd)));
            return true;
        }

        public static List<List<IntPoint>> SimplifyPolygons(List<List<IntPoint>> polys, PolyFillType fillType = PolyFillType.pftEvenOdd)
            => FromPaths(Clipper2Lib.Clipper.Union(ToPaths(polys), Rule(fillType)));

        public static double Area(List<IntPoint> poly) => Clipper2Lib.Clipper.Area(ToPaths(new[] { poly })[0]);
    }
}
