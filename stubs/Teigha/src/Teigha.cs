// Stand-in for the .NET API of the Teigha-based CAD program that loads 006: the Lisp function
// attribute, the Lisp type codes (Text is 5005, which 006 compares as a number), result buffers,
// typed values and points.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Teigha.Runtime
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class LispFunctionAttribute : Attribute
    {
        public string GlobalName { get; private set; }
        public LispFunctionAttribute(string globalName) { GlobalName = globalName; }
    }

    public enum LispDataType
    {
        None = 5000, Double = 5001, Point2d = 5002, Int16 = 5003, Angle = 5004, Text = 5005, ObjectId = 5006,
        SelectionSet = 5007, Orientation = 5008, Point3d = 5009, Int32 = 5010, Void = 5014, ListBegin = 5016,
        ListEnd = 5017, DottedPair = 5018, Nil = 5019, DxfName = 5020, T_atom = 5021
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

namespace Teigha.DatabaseServices
{
    public struct TypedValue
    {
        public short TypeCode { get; private set; }
        public object Value { get; private set; }
        public TypedValue(int typeCode) : this(typeCode, null) { }
        public TypedValue(int typeCode, object value) : this() { TypeCode = (short)typeCode; Value = value; }
    }

    public sealed class ResultBuffer : IEnumerable<TypedValue>
    {
        readonly List<TypedValue> values = new List<TypedValue>();
        public ResultBuffer() { }
        public ResultBuffer(params TypedValue[] values) { this.values.AddRange(values); }
        public void Add(TypedValue value) { values.Add(value); }
        /// <summary>A typed value, or a whole result buffer whose values are spliced in.</summary>
        public void Add(object value)
        {
            var rb = value as ResultBuffer;
            if (rb != null) values.AddRange(rb.values);
            else values.Add((TypedValue)value);
        }
        public IEnumerator<TypedValue> GetEnumerator() { return values.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return values.GetEnumerator(); }
    }
}
