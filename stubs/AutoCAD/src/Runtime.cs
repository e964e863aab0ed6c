// Stand-in for AutoCAD's .NET runtime API (Autodesk.AutoCAD.Runtime): the attributes that mark
// commands and Lisp functions, the Lisp type codes, and the interface of an extension application.
using System;

namespace Autodesk.AutoCAD.Runtime
{
    [Flags]
    public enum CommandFlags { Modal = 0, Transparent = 1, UsePickSet = 2, Session = 0x200000 }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class CommandMethodAttribute : Attribute
    {
        public string GlobalName { get; private set; }
        public CommandFlags Flags { get; private set; }
        public CommandMethodAttribute(string globalName) { GlobalName = globalName; }
        public CommandMethodAttribute(string globalName, CommandFlags flags) { GlobalName = globalName; Flags = flags; }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class LispFunctionAttribute : Attribute
    {
        public string GlobalName { get; private set; }
        public LispFunctionAttribute(string globalName) { GlobalName = globalName; }
    }

    /// <summary>The result-buffer type codes of AutoLISP.</summary>
    public enum LispDataType
    {
        None = 5000, Double = 5001, Point2d = 5002, Int16 = 5003, Angle = 5004, Text = 5005, ObjectId = 5006,
        SelectionSet = 5007, Orientation = 5008, Point3d = 5009, Int32 = 5010, Void = 5014, ListBegin = 5016,
        ListEnd = 5017, DottedPair = 5018, Nil = 5019, DxfName = 5020, T_atom = 5021
    }

    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }
}
