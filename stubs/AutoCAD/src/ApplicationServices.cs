// Stand-in for AutoCAD's application and document objects (Autodesk.AutoCAD.ApplicationServices):
// the document manager with the active drawing, as the host opened it.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public sealed class Document
    {
        public Database Database { get; private set; }
        public Editor Editor { get; private set; }
        public string Name { get; private set; }
        public Document(string name, Database database) { Name = name; Database = database; Editor = new Editor(this); }
    }

    /// <summary>
    /// Holds only the active document, null until set; AutoCAD's collection also enumerates all
    /// open documents.
    /// </summary>
    public sealed class DocumentCollection
    {
        public Document MdiActiveDocument { get; set; }
    }

    public static class Application
    {
        public static DocumentCollection DocumentManager { get { return Core.Application.DocumentManager; } }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        static readonly DocumentCollection documents = new DocumentCollection();
        public static DocumentCollection DocumentManager { get { return documents; } }
    }
}
