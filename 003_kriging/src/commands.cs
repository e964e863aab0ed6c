/*
 * Four Civil 3D commands smooth a TIN surface by kriging inside a boundary, and they differ only
 * in the output grid spacing of 10, 100, 500 or 1000 drawing units. Each command finds the first
 * TIN surface and the first lightweight polyline on layer MP_Temp. It turns the polyline's
 * vertices into a polygonal region and has the surface add kriged points on a regular grid inside
 * it, with all of the surface's own vertices as samples. All of this runs in one transaction,
 * committed only after the smoothing returns. The commands take no input, so the drawing must
 * already hold both objects on that layer.
 */
using System;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;


namespace kriging
{
    /// <summary>
    /// Every command repeats the same steps, so a change to the layer name, the filters or the
    /// kriging settings has to be made in all four methods to keep them consistent.
    /// </summary>
    public class commands
    {
        /// <summary>
        /// Finest grid: 10 units between output points, so it adds the most points and runs
        /// longest; a 200 by 100 region gets about 21 by 11, roughly 231 points.
        /// </summary>
        [CommandMethod("PS-KR10")]
        public void wygladz10()
        {
            // ObjectId.GetObject below opens objects through the database's top transaction, so
            // this transaction must exist before any GetObject call; disposing it without Commit
            // rolls back everything opened or changed inside.
            using (Transaction tr = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                // Every failure, no surface on the layer, no outline, an outline that is not a
                // Polyline, or a kriging error, ends the command with its message on the command
                // line and no change.
                try
                {
                Document doc = Application.DocumentManager.MdiActiveDocument;

                // DXF group code 8 matches the layer name and code 0 the entity type, and both
                // must match, so a surface on any other layer is ignored.
                TypedValue[] filPS1 = new TypedValue[] { new TypedValue(8, "MP_Temp"), new TypedValue(0, "AECC_TIN_SURFACE") };
                SelectionFilter filterps1 = new SelectionFilter(filPS1);
                // SelectAll scans the whole drawing without prompting; when nothing matches, Value
                // is null and GetObjectIds throws, which is how a missing surface reaches the
                // catch.
                PromptSelectionResult selps1 = doc.Editor.SelectAll(filterps1);
                ObjectId[] idps1 = selps1.Value.GetObjectIds();
                // When several surfaces lie on the layer, only the first returned one is smoothed;
                // it is opened for write because kriging changes its definition.
                TinSurface Origin_TIN = idps1[0].GetObject(OpenMode.ForWrite) as TinSurface;

                TypedValue[] filPS2 = new TypedValue[] { new TypedValue(8, "MP_Temp"), new TypedValue(0, "LWPOLYLINE") };
                SelectionFilter filterps2 = new SelectionFilter(filPS2);
                PromptSelectionResult selps2 = doc.Editor.SelectAll(filterps2);
                // An empty polyline selection fails here the same way before any surface change is
                // made.
                ObjectId[] idps2 = selps2.Value.GetObjectIds();

                Point3dCollection rawpoint = new Point3dCollection();
                // LWPOLYLINE entities map to the Polyline class; only the first one found defines
                // the region, and read access is enough because only its vertices are read.
                Polyline verts1 = idps2[0].GetObject(OpenMode.ForRead) as Polyline;
                
                        int numverts1 = verts1.NumberOfVertices;

                        // Each vertex comes back in world coordinates at the polyline's elevation;
                        // bulges are not read, so arc segments become straight chords of the
                        // region.
                        for (int i = 0; i < numverts1; i++)
                        {
                            rawpoint.Add(verts1.GetPoint3dAt(i));
                        }

                        SurfacePointOutputOptions options = new SurfacePointOutputOptions();

                        // Spacing is in drawing units along X and Y and sets how dense the added
                        // points are.
                        options.GridSpacingX = 10;
                        options.GridSpacingY = 10;

                        // PolygonalRegion limits output points to the polygons in OutputRegions,
                        // and here that array holds exactly one polygon, the vertex list built
                        // above.
                        options.OutputLocations = SurfacePointOutputLocationsType.PolygonalRegion;
                        options.OutputRegions = new Point3dCollection[]
                {
                        rawpoint
                };

                        KrigingMethodOptions methodopts = new KrigingMethodOptions();
                        // The spherical model describes how sample correlation falls off with
                        // distance, up to a fixed range.
                        methodopts.SemivariogramModel = KrigingSemivariogramType.Spherical;
                        ObjectIdCollection tringles = new ObjectIdCollection();
                        tringles.Add(verts1.Id);
                        // The samples are all current surface vertices, so the kriged values draw
                        // on the whole surface, not only on vertices inside the region.
                        methodopts.SampleVertices = Origin_TIN.Vertices;
                        // These parameter values are the same in all four commands; a nugget near
                        // zero makes kriging nearly reproduce the sample elevations at the sample
                        // locations.
                        methodopts.VariogramParamC = 10;
                        methodopts.NuggetEffect = 0.0001;
                        // The smoothing is applied to the surface as an operation while it is open
                        // for write inside the transaction.
                        SurfaceOperationSmooth krigingob = Origin_TIN.SmoothSurfaceByKriging(methodopts, options);
                // Commit runs only after smoothing returns; any exception skips it, and the using
                // block then aborts the transaction.
                tr.Commit();
                }
                catch (System.Exception ex)
                {
                    // The leading \n puts the message on a fresh command-line row, and the
                    // exception's own text follows the fixed Polish prefix.
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\nNie wygładzono powierzchni: " + ex.Message);
                }


            }
        }

        /// <summary>
        /// Same steps as PS-KR10 with a 100-unit grid; a 2000 by 1000 region gets about 21 by 11
        /// points instead of about 201 by 101.
        /// </summary>
        [CommandMethod("PS-KR100")]
        public void wygladz100()
        {
            using (Transaction tr = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                try
                {
                Document doc = Application.DocumentManager.MdiActiveDocument;

                TypedValue[] filPS1 = new TypedValue[] { new TypedValue(8, "MP_Temp"), new TypedValue(0, "AECC_TIN_SURFACE") };
                SelectionFilter filterps1 = new SelectionFilter(filPS1);
                PromptSelectionResult selps1 = doc.Editor.SelectAll(filterps1);
                ObjectId[] idps1 = selps1.Value.GetObjectIds();
                // As in PS-KR10, only the first surface on MP_Temp is changed.
                TinSurface Origin_TIN = idps1[0].GetObject(OpenMode.ForWrite) as TinSurface;

                TypedValue[] filPS2 = new TypedValue[] { new TypedValue(8, "MP_Temp"), new TypedValue(0, "LWPOLYLINE") };
                SelectionFilter filterps2 = new SelectionFilter(filPS2);
                PromptSelectionResult selps2 = doc.Editor.SelectAll(filterps2);
                ObjectId[] idps2 = selps2.Value.GetObjectIds();

                Point3dCollection rawpoint = new Point3dCollection();
                Polyline verts1 = idps2[0].GetObject(OpenMode.ForRead) as Polyline;
                        
                        int numverts1 = verts1.NumberOfVertices;

                        for (int i = 0; i < numverts1; i++)
                        {
                            // The vertex order of the polyline is kept, which sets the edge order
                            // of the polygonal region.
                            rawpoint.Add(verts1.GetPoint3dAt(i));
                        }

                        SurfacePointOutputOptions options = new SurfacePointOutputOptions();

                        // Tenfold coarser than PS-KR10, so about a hundredth as many points are
                        // added to the same region.
                        options.GridSpacingX = 100;
                        options.GridSpacingY = 100;

                        options.OutputLocations = SurfacePointOutputLocationsType.PolygonalRegion;
                        options.OutputRegions = new Point3dCollection[]
                {
                        rawpoint
                };

                        KrigingMethodOptions methodopts = new KrigingMethodOptions();
                        methodopts.SemivariogramModel = KrigingSemivariogramType.Spherical;
                        // The samples are again every vertex of the surface, including points
                        // added by any earlier smoothing run.
                        methodopts.SampleVertices = Origin_TIN.Vertices;
                        methodopts.VariogramParamC = 10;
                        methodopts.NuggetEffect = 0.0001;
                        SurfaceOperationSmooth krigingob = Origin_TIN.SmoothSurfaceByKriging(methodopts, options);
                // As in the other commands, nothing is kept unless this commit is reached.
                tr.Commit();
                }
                catch (System.Exception ex)
                {
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\nNie wygładzono powierzchni: " + ex.Message);
                }


            }
        }

        /// <summary>
        /// Same steps with a 500-unit grid, meant for larger areas; a 5000 by 2500 region gets
        /// about 11 by 6 points.
        /// </summary>
        [CommandMethod("PS-KR500")]
        public void wygladz500()
        {
            using (Transaction tr = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                try
                {
                Document doc = Application.DocumentManager.MdiActiveDocument;

                TypedValue[] filPS1 = new TypedValue[] { new TypedValue(8, "MP_Temp"), new TypedValue(0, "AECC_TIN_SURFACE") };
                SelectionFilter filterps1 = new SelectionFilter(filPS1);
                PromptSelectionResult selps1 = doc.Editor.SelectAll(filterps1);
                ObjectId[] idps1 = selps1.Value.GetObjectIds();
                // The as-cast gives a TinSurface because the filter admits only AECC_TIN_SURFACE
                // entities.
                TinSurface Origin_TIN = idps1[0].GetObject(OpenMode.ForWrite) as TinSurface;

                TypedValue[] filPS2 = new TypedValue[] { new TypedValue(8, "MP_Temp"), new TypedValue(0, "LWPOLYLINE") };
                SelectionFilter filterps2 = new SelectionFilter(filPS2);
                PromptSelectionResult selps2 = doc.Editor.SelectAll(filterps2);
                ObjectId[] idps2 = selps2.Value.GetObjectIds();

                Point3dCollection rawpoint = new Point3dCollection();
                Polyline verts1 = idps2[0].GetObject(OpenMode.ForRead) as Polyline;
                        
                        int numverts1 = verts1.NumberOfVertices;

                        for (int i = 0; i < numverts1; i++)
                        {
                            rawpoint.Add(verts1.GetPoint3dAt(i));
                        }

                        SurfacePointOutputOptions options = new SurfacePointOutputOptions();

                        // At 500 units, a region narrower than the spacing gets at most a single
                        // row of points across that width.
                        options.GridSpacingX = 500;
                        options.GridSpacingY = 500;

                        options.OutputLocations = SurfacePointOutputLocationsType.PolygonalRegion;
                        options.OutputRegions = new Point3dCollection[]
                {
                        rawpoint
                };

                        KrigingMethodOptions methodopts = new KrigingMethodOptions();
                        methodopts.SemivariogramModel = KrigingSemivariogramType.Spherical;
                        ObjectIdCollection tringles = new ObjectIdCollection();
                        tringles.Add(verts1.Id);
                        // The same whole-surface sample set and variogram settings as the finer
                        // commands, so only point density differs.
                        methodopts.SampleVertices = Origin_TIN.Vertices;
                        methodopts.VariogramParamC = 10;
                        methodopts.NuggetEffect = 0.0001;
                        SurfaceOperationSmooth krigingob = Origin_TIN.SmoothSurfaceByKriging(methodopts, options);
                tr.Commit();
                }
                catch (System.Exception ex)
                {
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\nNie wygładzono powierzchni: " + ex.Message);
                }


            }
        }

        /// <summary>
        /// Coarsest variant with a 1000-unit grid; a 10000 by 5000 region gets about 11 by 6
        /// points.
        /// </summary>
        [CommandMethod("PS-KR1000")]
        public void wygladz1000()
        {
            using (Transaction tr = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                try
                {
                Document doc = Application.DocumentManager.MdiActiveDocument;

                TypedValue[] filPS1 = new TypedValue[] { new TypedValue(8, "MP_Temp"), new TypedValue(0, "AECC_TIN_SURFACE") };
                SelectionFilter filterps1 = new SelectionFilter(filPS1);
                PromptSelectionResult selps1 = doc.Editor.SelectAll(filterps1);
                ObjectId[] idps1 = selps1.Value.GetObjectIds();
                // Opening for write fails if the surface cannot be opened that way, and that
                // failure is reported through the catch below.
                TinSurface Origin_TIN = idps1[0].GetObject(OpenMode.ForWrite) as TinSurface;

                TypedValue[] filPS2 = new TypedValue[] { new TypedValue(8, "MP_Temp"), new TypedValue(0, "LWPOLYLINE") };
                SelectionFilter filterps2 = new SelectionFilter(filPS2);
                PromptSelectionResult selps2 = doc.Editor.SelectAll(filterps2);
                ObjectId[] idps2 = selps2.Value.GetObjectIds();

                Point3dCollection rawpoint = new Point3dCollection();
                Polyline verts1 = idps2[0].GetObject(OpenMode.ForRead) as Polyline;
                        
                        int numverts1 = verts1.NumberOfVertices;

                        for (int i = 0; i < numverts1; i++)
                        {
                            rawpoint.Add(verts1.GetPoint3dAt(i));
                        }

                        SurfacePointOutputOptions options = new SurfacePointOutputOptions();

                        // Each grid step is 1000 drawing units along both axes.
                        options.GridSpacingX = 1000;
                        options.GridSpacingY = 1000;

                        options.OutputLocations = SurfacePointOutputLocationsType.PolygonalRegion;
                        options.OutputRegions = new Point3dCollection[]
                {
                        rawpoint
                };

                        KrigingMethodOptions methodopts = new KrigingMethodOptions();
                        methodopts.SemivariogramModel = KrigingSemivariogramType.Spherical;
                        ObjectIdCollection tringles = new ObjectIdCollection();
                        tringles.Add(verts1.Id);
                        methodopts.SampleVertices = Origin_TIN.Vertices;
                        methodopts.VariogramParamC = 10;
                        methodopts.NuggetEffect = 0.0001;
                        // Running any of these commands again on the same surface adds another
                        // smoothing on top of the first.
                        SurfaceOperationSmooth krigingob = Origin_TIN.SmoothSurfaceByKriging(methodopts, options);
                tr.Commit();
                }
                catch (System.Exception ex)
                {
                    // The message reports the failure, and the transaction is then aborted as the
                    // using block ends.
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\nNie wygładzono powierzchni: " + ex.Message);
                }


            }
        }


    }
}
