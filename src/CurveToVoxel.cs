/*
 * Turns planar curves into voxel centroids. For each curve it keeps the grid points within half a
 * bead width, stacks numVoxels_inZ points vertically over each one, and orders them along the
 * curve. It returns the merged list with near-duplicates removed, plus a list of settings text.
 * The per-curve work runs in parallel into concurrent dictionaries keyed by each curve's index in
 * the flattened input. A sequential pass then sorts each curve's points, concatenates them in
 * input order and sums the curve lengths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using Grasshopper.Kernel;
using Grasshopper;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;
using Rhino.Display;
using System.Drawing;


namespace VoxelPrint
{
    public class CurveToVoxel : GH_Component
    {
        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public CurveToVoxel()
          : base("CurveToVoxel", "Voxelizer",
              "Transforms a list of curves into a sorted list of voxels [uses MultiThreading]",
              "BrivaTix", "VoxelPrint")
        {
        }



        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Any branch structure is accepted, but it is flattened below, so only the flattened
            // curve order matters.
            pManager.AddCurveParameter("Curves", "C", "Planar curves (or print path) to transform into voxels [mm]", GH_ParamAccess.tree);
            pManager.AddIntegerParameter("voxelSize", "s", "Size of the voxels [mm]", GH_ParamAccess.item);
            pManager.AddIntegerParameter("beadWidth", "W", "Width of the printed layers (bead width) [mm]", GH_ParamAccess.item);
            pManager.AddIntegerParameter("layerHeight", "H", "Height  of the printed layers [mm] / should be a multiple of voxelSize", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // Filled below with SetDataList from one flat array of points.
            pManager.AddPointParameter("PointList", "Pts", "Sorted list of unique voxel controids", GH_ParamAccess.tree);
            pManager.AddTextParameter("Voxel settings", "S", "Settings that were used by the voxelizer", GH_ParamAccess.list);
            pManager.HideParameter(0);

        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>       
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            int voxelSize = new int();
            int layerWidth = new int();


            GH_Structure<GH_Curve> curveTree;
            // Any missing input ends the solve with no outputs set.
            if (!DA.GetDataTree(0, out curveTree)) return;
            if (!DA.GetData(1, ref voxelSize)) return;
            if (!DA.GetData(2, ref layerWidth)) return;

            int layerHeight = new int();
            if (!DA.GetData(3, ref layerHeight)) return;

            // The check for values of at least 1 also keeps voxelSize nonzero for the modulo and
            // division below.
            if (voxelSize < 1 || layerWidth < 1 || layerHeight < 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input parameters should be larger than 0");
                return;
            }
            if (layerHeight % voxelSize != 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "layerHeight should be a multiple of voxelSize");
                return;
            }

            // Example: voxelSize 5 and layerHeight 15 give columns of 3 voxels per hit.
            int numVoxels_inZ = layerHeight / voxelSize;

            // The flattened order follows the tree's path order and decides the order of the
            // output.
            GH_Curve[] inputcurves = curveTree.FlattenData().ToArray();

            // Pre-filled for every index so each key exists before the parallel loop. Each task
            // then overwrites only its own entries.
            var list = new System.Collections.Concurrent.ConcurrentDictionary<int, List<Point3d>>();
            var sortOrder = new System.Collections.Concurrent.ConcurrentDictionary<int, List<double>>();
            var lengthofCurves = new System.Collections.Concurrent.ConcurrentDictionary<int, double>();

            for (int i = 0; i < inputcurves.Length; i++)
            {
                list[i] = new List<Point3d>();
                sortOrder[i] = new List<double>();
                lengthofCurves[i] = 0;
            }

            System.Threading.Tasks.Parallel.For(0, inputcurves.Length, i =>
            {
                var pointList = new List<Point3d>();
                var pointOrder = new List<double>();

                double t = new double();
                Point3d PtOnCrv = new Point3d();


                //Determining the area in dont want to saerch
                double correctedCoord = 0;
                double compensation = 0;

                int xMin = 0;
                int xMax = 0;
                int yMin = 0;
                int yMax = 0;
                // Each bound is widened by half the bead width and snapped to the nearer multiple
                // of voxelSize. With voxelSize 10 and beadWidth 6, Max.Y 44 becomes 47; the
                // remainder 7 is above 5, so yMax is 50. Negative coordinates give a negative
                // remainder and snap toward zero.
                correctedCoord = inputcurves[i].Value.GetBoundingBox(true).Min.X - layerWidth / 2.0;
                compensation = correctedCoord % voxelSize;
                if (compensation > voxelSize / 2.0)
                {
                    xMin = System.Convert.ToInt32(Math.Round(correctedCoord - compensation + voxelSize));
                }
                else
                {
                    xMin = System.Convert.ToInt32(Math.Round(correctedCoord - compensation));
                }

                correctedCoord = inputcurves[i].Value.GetBoundingBox(true).Max.X + layerWidth / 2.0;
                compensation = correctedCoord % voxelSize;
                if (compensation > voxelSize / 2.0)
                {
                    xMax = System.Convert.ToInt32(correctedCoord - compensation + voxelSize);
                }
                else
                {
                    xMax = System.Convert.ToInt32(correctedCoord - compensation);
                }

                correctedCoord = inputcurves[i].Value.GetBoundingBox(true).Min.Y - layerWidth / 2.0;
                compensation = correctedCoord % voxelSize;
                if (compensation > voxelSize / 2.0)
                {
                    yMin = System.Convert.ToInt32(correctedCoord - compensation + voxelSize);
                }
                else
                {
                    yMin = System.Convert.ToInt32(correctedCoord - compensation);
                }

                correctedCoord = inputcurves[i].Value.GetBoundingBox(true).Max.Y + layerWidth / 2.0;
                compensation = correctedCoord % voxelSize;
                if (compensation > voxelSize / 2.0)
                {
                    yMax = System.Convert.ToInt32(correctedCoord - compensation + voxelSize);
                }
                else
                {
                    yMax = System.Convert.ToInt32(correctedCoord - compensation);
                }




                //calculating values
                for (int j = xMin; j <= xMax; j = (j + voxelSize))
                {
                    for (int k = yMin; k <= yMax; k = (k + voxelSize))
                    {
                        // For a horizontal planar curve, the center of its bounding box gives the
                        // curve's height.
                        PtOnCrv = new Point3d(j, k, inputcurves[i].Value.GetBoundingBox(true).Center.Z);
                        // Succeeds only when the curve passes within half a bead width of the grid
                        // point. t then holds the parameter of the nearest curve point and serves
                        // as the sort key.
                        if (inputcurves[i].Value.ClosestPoint(PtOnCrv, out t, layerWidth / 2.0))
                        {
                            pointList.Add(PtOnCrv);
                            pointOrder.Add(t);


                                // z-column
                                for (int z = 1; z < numVoxels_inZ; z++)
                                {
                                    // The base hit plus numVoxels_inZ - 1 points above it fill one
                                    // printed layer. For example, voxelSize 5 and layerHeight 15
                                    // give points at z, z + 5 and z + 10.
                                    pointList.Add(PtOnCrv + new Vector3d(0, 0, z * voxelSize));
                                    // Column points share the key t + 0.00001, which sorts them
                                    // after their base point and before hits whose parameter is
                                    // larger than that key. Array.Sort is unstable, so points
                                    // within one column may come out in any order.
                                    pointOrder.Add(t + 0.00001);
                                }

                            
                        }
                    }
                }

                // Replaces the pre-filled entries for this task's index only.
                list[i] = pointList;
                sortOrder[i] = pointOrder;
                // Feeds the path length sum below.
                lengthofCurves[i] = inputcurves[i].Value.GetLength();
            });

            List<Point3d> values = new List<Point3d>();
            List<double> lengths = new List<double>();
            List<Point3d> tempList = new List<Point3d>();
            List<double> tempSortOrder = new List<double>();
            double pathLength = 0;

            // Each curve is sorted on its own and then appended, so the output runs curve by curve
            // in flattened order, with each curve ordered by parameter.
            for (int i = 0; i < inputcurves.Length; i++)
            {
                lengths.Add(lengthofCurves[i]);
                // Averaging a one-element list returns that length, so pathLength is the sum of
                // all curve lengths.
                pathLength = pathLength + lengths.Average();
                lengths.Clear();

                tempList.AddRange(list[i]);
                tempSortOrder.AddRange(sortOrder[i]);

                Point3d[] tempListArr = tempList.ToArray();
                // Sorts the points by a copy of the keys; the key list itself is cleared right
                // after.
                Array.Sort(tempSortOrder.ToArray(), tempListArr);
                values.AddRange(tempListArr);

                tempList.Clear();
                tempSortOrder.Clear();
            }

            // Lengths are taken as millimetres, so dividing by 1000 and rounding to two decimals
            // reports metres.
            List<string> voxelSettings = new List<string>
            {
                "Voxel size: " + voxelSize.ToString() + " [mm]",
                "Bead width: " + layerWidth.ToString() + " [number of elements]",
                "Layer height: " + layerHeight.ToString() + " [number of elements]",
                "Length of printing path: " + (Math.Round(pathLength / 1000, 2)).ToString() + " [m]"
            };

            // Points within 0.1 of each other count as one, which removes voxels that more than
            // one curve produced at the same grid position.
            Point3d[] uniqueVoxels = Point3d.CullDuplicates(values, 0.1);

            // Sends the culled points to the first output and the settings text to the second.
            DA.SetDataList(0, uniqueVoxels);
            DA.SetDataList(1, voxelSettings);
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("1beae157-2458-4467-83ae-a1ae0e73b20e"); }
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.curvetovoxel.ToBitmap();
    }


}
