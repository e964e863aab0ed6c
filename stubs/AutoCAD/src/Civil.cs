// Stand-in for Civil 3D's surfaces (Autodesk.Civil.DatabaseServices). Civil 3D's kriging is not
// rebuilt: SmoothSurfaceByKriging records the smoothing operation with its options on the surface.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil.DatabaseServices
{
    public enum SurfacePointOutputLocationsType { GridBased, Centroids, RandomPoints, EdgeMidPoints, PolygonalRegion }

    public enum KrigingSemivariogramType { Linear, Spherical, Exponential, Gaussian }

    public sealed class TinSurfaceVertex
    {
        public Point3d Location { get; internal set; }
    }

    public sealed class SurfacePointOutputOptions
    {
        public double GridSpacingX { get; set; }
        public double GridSpacingY { get; set; }
        public SurfacePointOutputLocationsType OutputLocations { get; set; }
        public Point3dCollection[] OutputRegions { get; set; }
    }

    public sealed class KrigingMethodOptions
    {
        public KrigingSemivariogramType SemivariogramModel { get; set; }
        public IEnumerable<TinSurfaceVertex> SampleVertices { get; set; }
        public double VariogramParamC { get; set; }
        public double NuggetEffect { get; set; }
    }

    public sealed class SurfaceOperationSmooth
    {
        public KrigingMethodOptions Method { get; internal set; }
        public SurfacePointOutputOptions Output { get; internal set; }
        public override string ToString()
        {
            var c = CultureInfo.InvariantCulture;
            return string.Format(c, "SmoothSurfaceByKriging model={0} C={1} nugget={2} samples={3} grid={4}x{5} {6} region={7}",
                Method.SemivariogramModel, Method.VariogramParamC, Method.NuggetEffect, Method.SampleVertices.Count(),
                Output.GridSpacingX, Output.GridSpacingY, Output.OutputLocations,
                string.Join(";", Output.OutputRegions.Select(r => string.Join("", r.Select(p => p.ToString())))));
        }
    }

    public sealed class TinSurface : Entity
    {
        readonly List<SurfaceOperationSmooth> operations = new List<SurfaceOperationSmooth>();
        int kept;
        /// <summary>The committed operations of the surface's definition.</summary>
        public IList<SurfaceOperationSmooth> Operations { get { return operations.Take(kept).ToList(); } }
        public IEnumerable<TinSurfaceVertex> Vertices { get { return Points.Select(p => new TinSurfaceVertex { Location = p }).ToList(); } }

        /// <summary>
        /// There is no open-mode check here: Civil 3D throws eNotOpenForWrite for a surface opened
        /// ForRead, while this stub adds the operation anyway, and without Keep it never appears in
        /// Operations.
        /// </summary>
        public SurfaceOperationSmooth SmoothSurfaceByKriging(KrigingMethodOptions methodOptions, SurfacePointOutputOptions outputOptions)
        {
            var op = new SurfaceOperationSmooth { Method = methodOptions, Output = outputOptions };
            operations.Add(op);
            return op;
        }

        protected internal override void Discard() { operations.RemoveRange(kept, operations.Count - kept); }
        protected internal override void Keep() { kept = operations.Count; }
    }
}
