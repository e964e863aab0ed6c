// Stand-in for AutoCAD's editor (Autodesk.AutoCAD.EditorInput): the command line, which the host
// prints, and selection of the drawing's entities by DXF filter (0 type, 8 layer).
using System;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus { OK = 5100, Error = -5001 }

    public sealed class SelectionFilter
    {
        internal readonly TypedValue[] Values;
        public SelectionFilter(TypedValue[] value) { Values = value; }
    }

    public sealed class SelectionSet
    {
        readonly ObjectId[] ids;
        internal SelectionSet(ObjectId[] ids) { this.ids = ids; }
        public int Count { get { return ids.Length; } }
        public ObjectId[] GetObjectIds() { return (ObjectId[])ids.Clone(); }
    }

    public sealed class PromptSelectionResult
    {
        public PromptStatus Status { get; internal set; }
        public SelectionSet Value { get; internal set; }
    }

    public sealed class Editor
    {
        readonly Document document;
        internal Editor(Document document) { this.document = document; }

        public void WriteMessage(string message, params object[] parameter)
        {
            Console.Write(parameter != null && parameter.Length > 0 ? string.Format(message, parameter) : message);
        }

        /// <summary>
        /// Exact, case-blind matching on codes 0 and 8 only, and any other code excludes every
        /// entity; AutoCAD also takes wildcards, comma lists, other group codes and -4 operators.
        /// </summary>
        static bool Matches(Entity e, TypedValue f)
        {
            var text = Convert.ToString(f.Value);
            switch (f.TypeCode)
            {
                case 0: return string.Equals(e.DxfName, text, StringComparison.OrdinalIgnoreCase);
                case 8: return string.Equals(e.Layer, text, StringComparison.OrdinalIgnoreCase);
                default: return false;
            }
        }

        public PromptSelectionResult SelectAll(SelectionFilter filter)
        {
            var ids = document.Database.Entities.Where(e => filter.Values.All(f => Matches(e, f))).Select(e => e.Id).ToArray();
            return ids.Length == 0
                ? new PromptSelectionResult { Status = PromptStatus.Error }
                : new PromptSelectionResult { Status = PromptStatus.OK, Value = new SelectionSet(ids) };
        }
    }
}
