// Stand-in for AutoCAD's drawing database (Autodesk.AutoCAD.DatabaseServices): the entities of a
// drawing opened through transactions (result buffers and typed values are in CadHost/LispTypes.cs).
// A transaction disposed without Commit discards what was changed under it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead = 0, ForWrite = 1, ForNotify = 2 }

    public struct ObjectId
    {
        internal readonly DBObject Target;
        internal ObjectId(DBObject target) { Target = target; }
        public DBObject GetObject(OpenMode mode)
        {
            if (mode == OpenMode.ForWrite) Target.Database.TransactionManager.Opened(Target);
            return Target;
        }
        public override string ToString() { return "(" + Target.Handle + ")"; }
    }

    public sealed class ObjectIdCollection : Collection<ObjectId> { }

    public class DBObject
    {
        public Database Database { get; internal set; }
        public long Handle { get; internal set; }
        public ObjectId Id { get { return new ObjectId(this); } }
        /// <summary>Drops changes made under a transaction that was not committed.</summary>
        protected internal virtual void Discard() { }
        protected internal virtual void Keep() { }
    }

    public class Entity : DBObject
    {
        public string Layer { get; set; }
        /// <summary>The DXF name of the entity type, as selection filters see it (group code 0).</summary>
        public string DxfName { get; internal set; }
        public List<Geometry.Point3d> Points { get; internal set; }
    }

    public class Polyline : Entity
    {
        public int NumberOfVertices { get { return Points.Count; } }
        public Geometry.Point3d GetPoint3dAt(int index) { return Points[index]; }
    }

    public sealed class Transaction : IDisposable
    {
        readonly TransactionManager manager;
        internal readonly List<DBObject> Changed = new List<DBObject>();
        bool done;
        internal Transaction(TransactionManager manager) { this.manager = manager; }
        public void Commit()
        {
            foreach (var o in Changed) o.Keep();
            manager.Committed.AddRange(Changed);
            done = true;
            manager.End(this);
        }
        public void Dispose()
        {
            if (done) return;
            foreach (var o in Changed) o.Discard();
            done = true;
            manager.End(this);
        }
    }

    public sealed class TransactionManager
    {
        readonly Stack<Transaction> open = new Stack<Transaction>();
        /// <summary>Objects changed under committed transactions, in order, for the host to report.</summary>
        public readonly List<DBObject> Committed = new List<DBObject>();
        public Transaction TopTransaction { get { return open.Count > 0 ? open.Peek() : null; } }
        public Transaction StartTransaction() { var t = new Transaction(this); open.Push(t); return t; }
        internal void End(Transaction t) { if (open.Count > 0 && open.Peek() == t) open.Pop(); }
        internal void Opened(DBObject o)
        {
            var t = TopTransaction;
            if (t != null && !t.Changed.Contains(o)) t.Changed.Add(o);
        }
    }

    public sealed class Database
    {
        public TransactionManager TransactionManager { get; private set; }
        public readonly List<Entity> Entities = new List<Entity>();
        public Database() { TransactionManager = new TransactionManager(); }
        public void Add(Entity e) { e.Database = this; e.Handle = Entities.Count + 1; Entities.Add(e); }
    }
}
