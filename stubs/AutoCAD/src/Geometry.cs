// Stand-in for AutoCAD's geometry types (Autodesk.AutoCAD.Geometry) that the plug-ins use.
using System.Collections.ObjectModel;
using System.Globalization;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point2d
    {
        public readonly double X, Y;
        public Point2d(double x, double y) { X = x; Y = y; }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0},{1})", X, Y); }
    }

    /// <summary>
    /// Coordinates only; AutoCAD's Point3d also offers DistanceTo and vector arithmetic.
    /// </summary>
    public struct Point3d
    {
        public readonly double X, Y, Z;
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0},{1},{2})", X, Y, Z); }
    }

    public sealed class Point3dCollection : Collection<Point3d> { }
}
