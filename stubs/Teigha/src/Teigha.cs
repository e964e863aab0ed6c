// Stand-in for the .NET API of the Teigha-based CAD program that loads 006: the Lisp function
// attribute and points (the Lisp type codes, where Text is 5005 as 006 compares, result buffers and
// typed values are in CadHost/LispTypes.cs).
using System;

namespace Teigha.Runtime
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class LispFunctionAttribute : Attribute
    {
        public string GlobalName { get; private set; }
        public LispFunctionAttribute(string globalName) { GlobalName = globalName; }
    }
}

namespace Teigha.Geometry
{
    public struct Point2d
    {
        public readonly double X, Y;
        public Point2d(double x, double y) { X = x; Y = y; }
    }

    public struct Point3d
    {
        public readonly double X, Y, Z;
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
    }
}
