// Stand-in for AutoCAD's .NET runtime API (Autodesk.AutoCAD.Runtime): the attributes that mark
// commands and Lisp functions, and the interface of an extension application (the Lisp type codes
// are in CadHost/LispTypes.cs).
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

    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }
}
