extern alias acad;
extern alias teigha;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AcadHost;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using Xunit;
using AcadConvert = acad::ObjectToTypedValue;
using TeighaConvert = teigha::ObjectToTypedValue;

namespace Tests
{
    [Collection("database")]
    public class AcadLispTests
    {
        readonly DatabaseFixture db;
        public AcadLispTests(DatabaseFixture db) { this.db = db; }

        static Host Load() { Run.NoSharedKernel(); return new Host(Path.Combine(Run.Bin, "AdmsLispAcad.dll")); }
        static string Call(Host h, string name, params string[] args) { return Host.ToLisp(h.CallLisp(name, args.Select(Host.Argument).ToArray())); }
        string Session(string login, string password, string doc) { return db.Address + ";ADMS;" + login + ";" + password + ";0;" + doc; }

        static string WithSession(string session, Func<string> call)
        {
            using (Host.Session(session)) return call();
        }

        [Fact]
        public void TestFunctionAndCommand()
        {
            var h = Load();
            Assert.Equal("(\"test1\" \"test2\")", Call(h, "Test"));
            using (Host.Session(Session("anowak", "Tajne456", "1002"))) h.RunCommand("Test2");
            Assert.Equal("1", Call(h, "GetAdmsConnectionState"));
        }

        [Fact]
        public void SessionDataOfTheMappedDocument()
        {
            var h = Load();
            Assert.Equal("(0 \"\" \"jkowalski\" \"jkowalski\" \"401\" \"\" \"1:2000\" \"ADMS\")", WithSession(Session("jkowalski", "Haslo123!", "1001"), () => Call(h, "GetAdmsSessionData")));
            // another login in the map reconnects; the document's attribute is a level
            Assert.Equal("(0 \"\" \"anowak\" \"anowak\" \"\" \"poz. 900\" \"1:1000\" \"ADMS\")", WithSession(Session("anowak", "Tajne456", "1002"), () => Call(h, "GetAdmsSessionData")));
            Assert.Equal("(-2 \"Nie znaleziono dokumentu.\" \"anowak\" \"anowak\" \"\" \"\" \"\" \"ADMS\")", WithSession(Session("anowak", "Tajne456", "4242"), () => Call(h, "GetAdmsSessionData")));
            Assert.Equal("1", Call(h, "GetAdmsConnectionState"));
            Assert.Equal("0", Call(h, "AdmsConnectionClose"));
            Assert.Equal("0", Call(h, "GetAdmsConnectionState"));
        }

        [Fact]
        public void ShortSessionFallsBackToTheLoginDialog()
        {
            var h = Load();
            var typist = db.TypeLogin("jkowalski", "Haslo123!");
            // five fields are not a session: the dialog logs in, and document 0 does not exist
            Assert.Equal("(-2 \"Nie znaleziono dokumentu.\" \"jkowalski\" \"jkowalski\" \"\" \"\" \"\" \"ADMS\")", WithSession(db.Address + ";ADMS;jkowalski;Haslo123!;1001", () => Call(h, "GetAdmsSessionData")));
            typist.Join();
        }

        [Fact]
        public void ConnectionOpenShowsTheLoginDialog()
        {
            var h = Load();
            var typist = db.TypeLogin("anowak", "Tajne456");
            Assert.Equal("0", Call(h, "AdmsConnectionOpen"));
            typist.Join();
            Assert.Equal("1", Call(h, "GetAdmsConnectionState"));
        }

        [Fact]
        public void DictionariesAndTheirUpdate()
        {
            var h = Load();
            Assert.Equal("(\"401\" \"403\" \"405\")", Call(h, "GetAdmsDictionary", "\"ZOF\"", "\"poklad\""));
            // a session the server refuses, its login dialog cancelled, leaves the dictionaries working
            var cancel = Run.WhenShown<ZenriRel.frmLogin>(form => ((System.Windows.Forms.Button)Run.Field(form, "btnAnuluj")).PerformClick());
            Assert.Equal("nil", WithSession(Session("jkowalski", "zle", "1001"), () => Call(h, "GetAdmsSessionData")));
            cancel.Join();
            Assert.Equal("(\"401\" \"403\" \"405\")", Call(h, "GetAdmsDictionary", "\"ZOF\"", "\"poklad\""));
            // arguments that are not text are skipped
            Assert.Equal("(\"510\" \"512\")", Call(h, "GetAdmsDictionary", "5", "\"BOR\"", "1.5", "\"poklad\""));
            Assert.Equal("nil", Call(h, "GetAdmsDictionary"));
            Assert.Equal("(\"Ściana 510/1\")", Call(h, "MjzGetAdmsDictionary", "\"sciany\"", "\"BOR\""));
            Assert.Equal("()", Call(h, "MjzUpdateAdmsDictionary", "\"Ściana 510/1\"", "\"t\""));
            Assert.Equal("()", Call(h, "MjzGetAdmsDictionary", "\"sciany\"", "\"BOR\"", "\"\"", "\"N\""));
            Assert.Equal("()", Call(h, "MjzUpdateAdmsDictionary", "\"Ściana 510/1\"", "\"n\""));
        }

        [Fact]
        public void ConvertTurnsValuesListsAndDictionariesIntoTypedValues()
        {
            string L(object o) => Host.ToLisp(o as ResultBuffer ?? new ResultBuffer((TypedValue)o));
            Assert.Equal("7", L(AcadConvert.Convert(7)));
            Assert.Equal(5010, ((TypedValue)AcadConvert.Convert(7)).TypeCode);
            Assert.Equal("T", L(AcadConvert.Convert(true)));
            Assert.Equal("nil", L(AcadConvert.Convert((object)null)));
            Assert.Equal("(1 2 3)", L(AcadConvert.Convert(new Point3d(1, 2, 3))));
            // a value held as object keeps its type; one without a type of its own gives its text
            Assert.Equal(5010, ((TypedValue)AcadConvert.Convert((object)7)).TypeCode);
            Assert.Equal("(1 2 3)", L(AcadConvert.Convert((object)new Point3d(1, 2, 3))));
            Assert.Equal("\"12\"", L(AcadConvert.Convert((object)12L)));
            Assert.Equal("(\"a\" 2 (2.5 nil) T)", L(AcadConvert.Convert(new ArrayList { "a", 2, new List<object> { 2.5, false }, true })));
            var d = new SortedList { { "skala", "1:500" }, { "poklady", new[] { "401", "403" } } };
            Assert.Equal("((\"poklady\" \"401\" \"403\") (\"skala\" . \"1:500\"))", L(AcadConvert.Convert(d)));
        }
    }

    [Collection("database")]
    public class TeighaLispTests
    {
        readonly DatabaseFixture db;
        public TeighaLispTests(DatabaseFixture db) { this.db = db; }

        [Fact]
        public void SessionDataAndDictionaries()
        {
            Run.NoSharedKernel();
            var h = new TeighaHost.Host(Path.Combine(Run.Bin, "AdmsLispTeigha.dll"));
            string Call(string name, params string[] args) => TeighaHost.Host.ToLisp(h.CallLisp(name, args.Select(TeighaHost.Host.Argument).ToArray()));
            // a session the server refuses, its login dialog cancelled, leaves the dictionaries working
            var cancel = Run.WhenShown<ZenriRel.frmLogin>(form => ((System.Windows.Forms.Button)Run.Field(form, "btnAnuluj")).PerformClick());
            using (TeighaHost.Host.Session(db.Address + ";ADMS;jkowalski;zle;0;1001"))
                Assert.Equal("nil", Call("GetAdmsSessionData"));
            cancel.Join();
            Assert.Equal("(\"510\" \"512\")", Call("GetAdmsDictionary", "\"BOR\"", "\"poklad\""));
            using (TeighaHost.Host.Session(db.Address + ";ADMS;jkowalski;Haslo123!;0;1001"))
                Assert.Equal("(0 \"\" \"jkowalski\" \"jkowalski\" \"401\" \"\" \"1:2000\" \"ADMS\")", Call("GetAdmsSessionData"));
            Assert.Equal("1", Call("GetAdmsConnectionState"));
            Assert.Equal("(\"510\" \"512\")", Call("GetAdmsDictionary", "3", "\"BOR\"", "\"poklad\""));
            Assert.Equal("(\"Chodnik B-12\")", Call("TelberioGetAdmsDictionary", "\"chodniki\"", "\"ZOF\"", "\"\"", "\"T\""));
            Assert.Equal("()", Call("TelberioUpdateAdmsDictionary", "\"Chodnik B-12\"", "\"n\""));
            Assert.Equal("(\"Chodnik B-12\")", Call("TelberioGetAdmsDictionary", "\"chodniki\"", "\"ZOF\"", "\"\"", "\"N\""));
            Assert.Equal("()", Call("TelberioUpdateAdmsDictionary", "\"Chodnik B-12\"", "\"T\""));
            Assert.Equal("0", Call("AdmsConnectionClose"));
            Assert.Equal("0", Call("GetAdmsConnectionState"));
            Assert.Equal(5010, ((Teigha.DatabaseServices.TypedValue)TeighaConvert.Convert(7)).TypeCode);
            Assert.Equal(5001, ((Teigha.DatabaseServices.TypedValue)TeighaConvert.Convert((object)2.5)).TypeCode);
            Assert.Equal("((\"k\" . 1))", TeighaHost.Host.ToLisp((Teigha.DatabaseServices.ResultBuffer)TeighaConvert.Convert(new Hashtable { { "k", 1 } })));
        }
    }

    public class KrigingTests
    {
        static string Drawing(params string[] lines)
        {
            var f = Path.GetTempFileName();
            File.WriteAllLines(f, lines);
            return f;
        }

        const string Surface = "MP_Temp AECC_TIN_SURFACE 0,0,250.5 200,0,251.2 200,200,249.8 0,200,250.1 100,100,252.3";
        const string Outline = "MP_Temp LWPOLYLINE 20,20 180,20 180,180 20,180";

        [Theory]
        [InlineData("PS-KR10", 10)]
        [InlineData("PS-KR100", 100)]
        [InlineData("PS-KR500", 500)]
        [InlineData("PS-KR1000", 1000)]
        public void SmoothsTheSurfaceInsideTheOutline(string command, int spacing)
        {
            var doc = Host.Open(Drawing(Surface, "0 AECC_TIN_SURFACE 0,0,1 1,1,1 1,0,1", Outline));
            new Host(Path.Combine(Run.Bin, "kriging.dll")).RunCommand(command);
            var tin = (TinSurface)doc.Database.Entities[0];
            var op = Assert.Single(tin.Operations);
            Assert.Equal(KrigingSemivariogramType.Spherical, op.Method.SemivariogramModel);
            Assert.Equal(10, op.Method.VariogramParamC);
            Assert.Equal(0.0001, op.Method.NuggetEffect);
            Assert.Equal(5, op.Method.SampleVertices.Count());
            Assert.Equal(spacing, op.Output.GridSpacingX);
            Assert.Equal(spacing, op.Output.GridSpacingY);
            Assert.Equal(SurfacePointOutputLocationsType.PolygonalRegion, op.Output.OutputLocations);
            Assert.Equal("(20,20,0)(180,20,0)(180,180,0)(20,180,0)", string.Concat(Assert.Single(op.Output.OutputRegions).Select(p => p.ToString())));
            Assert.Empty(((TinSurface)doc.Database.Entities[1]).Operations);
            Assert.Equal(new[] { "AECC_TIN_SURFACE 1 (MP_Temp): " + op }, Host.CommittedChanges());
        }

        [Fact]
        public void WithoutSurfaceOrOutlineOnMpTempNothingChangesAndTheErrorIsShown()
        {
            var output = new StringWriter();
            var old = Console.Out;
            Console.SetOut(output);
            try
            {
                // the outline is on another layer: the surface is opened for write, the transaction is left uncommitted
                var doc = Host.Open(Drawing(Surface, "0 LWPOLYLINE 20,20 180,20 180,180"));
                new Host(Path.Combine(Run.Bin, "kriging.dll")).RunCommand("PS-KR10");
                Assert.Empty(((TinSurface)doc.Database.Entities[0]).Operations);
                Assert.Empty(Host.CommittedChanges());
                Host.Open(Drawing(Outline));
                new Host(Path.Combine(Run.Bin, "kriging.dll")).RunCommand("PS-KR500");
                Assert.Empty(Host.CommittedChanges());
            }
            finally { Console.SetOut(old); }
            Assert.Equal(2, output.ToString().Split(new[] { "\nNie wygładzono powierzchni: " }, StringSplitOptions.None).Length - 1);
        }
    }
}
