// The Lisp types of the CAD stand-ins (compiled into stubs/AutoCAD and, with TEIGHA, into
// stubs/Teigha), which AutoCAD's and the Teigha CAD's APIs both have: the AutoLISP type codes, the
// typed values of a Lisp call and the result buffer holding them.
using System.Collections;
using System.Collections.Generic;

#if TEIGHA
namespace Teigha.Runtime
#else
namespace Autodesk.AutoCAD.Runtime
#endif
{
    /// <summary>The result-buffer type codes of AutoLISP.</summary>
    public enum LispDataType
    {
        None = 5000, Double = 5001, Point2d = 5002, Int16 = 5003, Angle = 5004, Text = 5005, ObjectId = 5006,
        SelectionSet = 5007, Orientation = 5008, Point3d = 5009, Int32 = 5010, Void = 5014, ListBegin = 5016,
        ListEnd = 5017, DottedPair = 5018, Nil = 5019, DxfName = 5020, T_atom = 5021
    }
}

#if TEIGHA
namespace Teigha.DatabaseServices
#else
namespace Autodesk.AutoCAD.DatabaseServices
#endif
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
