// Host part of the CAD stand-ins (compiled into stubs/AutoCAD and, with TEIGHA, into stubs/Teigha):
// loads a plug-in dll as the CAD program does, creates its classes, runs commands or Lisp
// functions with arguments given on the command line, and prints each returned result buffer as a
// Lisp list. The session string of the document-management program can be put into the memory map
// "admsMappedFile" first; an AutoCAD drawing is read from a small text file of entities.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Reflection;
using System.Text;
#if TEIGHA
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.Runtime;

namespace TeighaHost
#else
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.DatabaseServices;

namespace AcadHost
#endif
{
    public sealed class Host
    {
        public readonly Assembly Plugin;
        readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        /// <summary>Loads the plug-in; classes implementing IExtensionApplication are initialized, as on NETLOAD.</summary>
        public Host(string pluginPath)
        {
            Plugin = Assembly.LoadFrom(Path.GetFullPath(pluginPath));
#if !TEIGHA
            foreach (var t in Plugin.GetExportedTypes().Where(t => typeof(IExtensionApplication).IsAssignableFrom(t) && !t.IsAbstract))
                ((IExtensionApplication)Instance(t)).Initialize();
#endif
        }

        /// <summary>One instance of a class per document, created when first needed.</summary>
        object Instance(Type t)
        {
            object o;
            if (!instances.TryGetValue(t, out o)) instances[t] = o = Activator.CreateInstance(t);
            return o;
        }

        MethodInfo Find<TAttribute>(string name, Func<TAttribute, string> globalName) where TAttribute : Attribute
        {
            return Plugin.GetExportedTypes().SelectMany(t => t.GetMethods())
                .FirstOrDefault(m => m.GetCustomAttributes(typeof(TAttribute), false).Cast<TAttribute>()
                    .Any(a => string.Equals(globalName(a), name, StringComparison.OrdinalIgnoreCase)));
        }

        public bool IsLispFunction(string name) { return Find<LispFunctionAttribute>(name, a => a.GlobalName) != null; }

        /// <summary>Calls a Lisp function; with no arguments it gets null, as from (name).</summary>
        public ResultBuffer CallLisp(string name, params TypedValue[] args)
        {
            var m = Find<LispFunctionAttribute>(name, a => a.GlobalName);
            if (m == null) throw new ArgumentException("no Lisp function " + name);
            var rb = args.Length == 0 ? null : new ResultBuffer(args);
            return (ResultBuffer)Invoke(m, new object[] { rb });
        }

#if !TEIGHA
        public void RunCommand(string name)
        {
            var m = Find<CommandMethodAttribute>(name, a => a.GlobalName);
            if (m == null) throw new ArgumentException("Unknown command \"" + name + "\".");
            Invoke(m, new object[0]);
        }

        /// <summary>Opens a drawing as the active document: one entity a line, "layer type x,y,z x,y,z ...".</summary>
        public static Document Open(string drawingFile)
        {
            var db = new Database();
            if (drawingFile != null)
                foreach (var raw in File.ReadAllLines(drawingFile))
                {
                    var line = raw.Trim();
                    if (line == "" || line.StartsWith("#")) continue;
                    var f = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    var type = f[1].ToUpperInvariant();
                    Entity e = type == "AECC_TIN_SURFACE" ? new TinSurface() : type == "LWPOLYLINE" ? new Polyline() : new Entity();
                    e.Layer = f[0];
                    e.DxfName = type;
                    e.Points = f.Skip(2).Select(p => p.Split(',').Select(c => double.Parse(c, CultureInfo.InvariantCulture)).ToArray())
                        .Select(c => new Point3d(c[0], c[1], c.Length > 2 ? c[2] : 0)).ToList();
                    db.Add(e);
                }
            var doc = new Document(drawingFile == null ? "Rysunek1.dwg" : Path.GetFileName(drawingFile), db);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument = doc;
            return doc;
        }

        /// <summary>What committed transactions changed in the active drawing.</summary>
        public static IEnumerable<string> CommittedChanges()
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            foreach (var o in doc.Database.TransactionManager.Committed.Distinct())
            {
                var e = o as Entity;
                var ops = o is TinSurface ? ((TinSurface)o).Operations.Select(op => op.ToString()) : new string[0];
                yield return e.DxfName + " " + e.Handle + " (" + e.Layer + ")" + (ops.Any() ? ": " + string.Join("; ", ops) : "");
            }
        }
#endif

        object Invoke(MethodInfo m, object[] args)
        {
            try { return m.Invoke(m.IsStatic ? null : Instance(m.DeclaringType), args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        /// <summary>Puts the session string into the memory map "admsMappedFile", as the document-management program does.</summary>
        public static MemoryMappedFile Session(string text)
        {
            var map = MemoryMappedFile.CreateNew("admsMappedFile", 4096);
            using (var s = map.CreateViewStream()) new BinaryWriter(s).Write(text);
            return map;
        }

        /// <summary>A Lisp literal of the command line: "text", an integer, a real, nil or T.</summary>
        public static TypedValue Argument(string s)
        {
            int i; double d;
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"') return new TypedValue((int)LispDataType.Text, s.Substring(1, s.Length - 2));
            if (s == "nil") return new TypedValue((int)LispDataType.Nil);
            if (s == "T") return new TypedValue((int)LispDataType.T_atom);
            if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return new TypedValue((int)LispDataType.Int32, i);
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return new TypedValue((int)LispDataType.Double, d);
            return new TypedValue((int)LispDataType.Text, s);
        }

        static string Atom(TypedValue v)
        {
            switch ((LispDataType)v.TypeCode)
            {
                case LispDataType.Text: return "\"" + Convert.ToString(v.Value).Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
                case LispDataType.Nil: return "nil";
                case LispDataType.T_atom: return "T";
                case LispDataType.None: case LispDataType.Void: return "";
                case LispDataType.Point2d: var p2 = (Point2d)v.Value; return string.Format(CultureInfo.InvariantCulture, "({0} {1})", p2.X, p2.Y);
                case LispDataType.Point3d: var p3 = (Point3d)v.Value; return string.Format(CultureInfo.InvariantCulture, "({0} {1} {2})", p3.X, p3.Y, p3.Z);
                default: return Convert.ToString(v.Value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>The result buffer as Lisp prints it: ListBegin opens a list, ListEnd closes it, and
        /// DottedPair closes it as a dotted list, (a . b).</summary>
        public static string ToLisp(ResultBuffer rb)
        {
            if (rb == null) return "nil";
            var open = new Stack<List<string>>();
            open.Push(new List<string>());
            foreach (var v in rb)
            {
                var code = (LispDataType)v.TypeCode;
                if (code == LispDataType.ListBegin) { open.Push(new List<string>()); continue; }
                if ((code == LispDataType.ListEnd || code == LispDataType.DottedPair) && open.Count > 1)
                {
                    var items = open.Pop();
                    var text = code == LispDataType.DottedPair && items.Count > 1
                        ? string.Join(" ", items.Take(items.Count - 1)) + " . " + items[items.Count - 1]
                        : string.Join(" ", items);
                    open.Peek().Add("(" + text + ")");
                    continue;
                }
                open.Peek().Add(Atom(v));
            }
            while (open.Count > 1) { var items = open.Pop(); open.Peek().Add("(" + string.Join(" ", items)); }
            return string.Join(" ", open.Peek());
        }

        /// <summary>Usage: plugin.dll NAME [arguments as Lisp literals] [; NAME [arguments] ...] [--session TEXT] [--drawing FILE]</summary>
        public static int Main(string[] args)
        {
            var rest = new List<string>();
            string session = null, drawing = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--session" && i + 1 < args.Length) session = args[++i];
                else if (args[i] == "--drawing" && i + 1 < args.Length) drawing = args[++i];
                else rest.Add(args[i]);
            }
            if (rest.Count < 2)
            {
                Console.Error.WriteLine("usage: plugin.dll NAME [Lisp arguments] [; NAME [Lisp arguments] ...] [--session TEXT] [--drawing FILE]");
                return 2;
            }
            var map = session == null ? null : Session(session);
            int status = 0;
            try
            {
#if !TEIGHA
                Open(drawing);
#endif
                var host = new Host(rest[0]);
                // one session: a lone ";" ends one command or Lisp function with its arguments, as typed on the command line
                var calls = new List<List<string>> { new List<string>() };
                foreach (var a in rest.Skip(1))
                    if (a == ";") calls.Add(new List<string>());
                    else calls[calls.Count - 1].Add(a);
                foreach (var call in calls.Where(c => c.Count > 0))
                    status = Math.Max(status, host.Run(call[0], call.Skip(1).ToList()));
                return status;
            }
            catch (System.Exception e) { return Report(e); }
            finally
            {
                if (map != null) map.Dispose();
            }
        }

        /// <summary>Runs one command or Lisp function and prints its result, or the error as the CAD program reports it.</summary>
        int Run(string name, List<string> args)
        {
            try
            {
                if (IsLispFunction(name))
                {
                    Console.WriteLine();
                    Console.WriteLine(ToLisp(CallLisp(name, args.Select(Argument).ToArray())));
                    return 0;
                }
#if !TEIGHA
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.Committed.Clear();
                RunCommand(name);
                Console.WriteLine();
                foreach (var change in CommittedChanges()) Console.WriteLine("committed: " + change);
                return 0;
#else
                Console.Error.WriteLine("no Lisp function " + name);
                return 2;
#endif
            }
            catch (System.Exception e) { return Report(e); }
        }

        /// <summary>The CAD program reports a failed function or command on its command line and goes on.</summary>
        static int Report(System.Exception e)
        {
            Console.WriteLine();
            Console.WriteLine("; error: " + e.GetType().Name + ": " + e.Message);
            return 1;
        }
    }
}
