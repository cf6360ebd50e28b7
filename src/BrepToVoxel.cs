/*
 * Slices a Brep into horizontal contour curves one voxel apart, keeps the grid points lying within
 * half a bead width of each contour, and returns them as voxel centroids grouped by printed layer
 * and ordered along the print path, plus a list of settings text. The contour loop runs in
 * parallel and writes each curve's points, sort keys and length into concurrent dictionaries keyed
 * by curve index. A sequential pass then merges every run of numVoxels_inZ consecutive contours
 * into one tree branch, sorts it by its keys and sums the path length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;
using Rhino.Display;
using System.Drawing;
using System.Collections.Concurrent;


namespace VoxelPrint
{
    public class BrepToVoxel : GH_Component
    {
        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public BrepToVoxel()
          : base("BrepToVoxel", "Voxelizer",
              "Transforms a Brep into a sorted list of voxels [uses MultiThreading]",
              "BrivaTix", "VoxelPrint")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep", "B", "Brep to transform into voxels [mm]", GH_ParamAccess.item);
            pManager.AddIntegerParameter("voxelSize", "s", "Size of the voxels [mm]", GH_ParamAccess.item);
            pManager.AddIntegerParameter("beadWidth", "W", "Width of the printed layers (bead width) [mm]", GH_ParamAccess.item);
            // SolveInstance rejects a layerHeight that is not a whole multiple of voxelSize,
            // because one printed layer is built from layerHeight / voxelSize contour slices.
            pManager.AddIntegerParameter("layerHeight", "H", "Height  of the printed layers [mm] / should be a multiple of voxelSize", GH_ParamAccess.item);

        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // Each branch holds the voxels of one printed layer, and the branch index counts
            // completed layers from the lowest contour up.
            pManager.AddPointParameter("PointList", "Pts", "Sorted list of voxel controids", GH_ParamAccess.tree);
            pManager.AddTextParameter("Voxel settings", "S", "Settings that were used by the voxelizer", GH_ParamAccess.list);
            // Hides the point preview in the viewport.
            pManager.HideParameter(0);

        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>       
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Brep brep = null;

            int voxelSize = new int();
            int layerWidth = new int();


            // Any missing input ends the solve with no outputs set.
            if (!DA.GetData(0, ref brep)) return;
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

            // Example: voxelSize 5 and layerHeight 15 give 3 contour slices per printed layer.
            int numVoxels_inZ = layerHeight / voxelSize;

            // Contour planes are spaced voxelSize apart between Z = -4000 and Z = 4000, so
            // geometry outside that height range is not sliced. The grouping below counts curves
            // rather than heights, so it depends on the number and order of curves returned here.
            Curve[] inputcurves = Brep.CreateContourCurves(brep, new Point3d(0, 0, -4000), new Point3d(0, 0, 4000), voxelSize);

            // The dictionaries are pre-filled for every curve index so each key exists before the
            // parallel loop starts. Each task then overwrites only its own index.
            var list = new System.Collections.Concurrent.ConcurrentDictionary<int, List<GH_Point>>();
            var sortOrder = new System.Collections.Concurrent.ConcurrentDictionary<int, List<double>>();
            var lengthofCurves = new System.Collections.Concurrent.ConcurrentDictionary<int, double>();

            for (int i = 0; i < inputcurves.Length; i++)
            {
                list[i] = new List<GH_Point>();
                sortOrder[i] = new List<double>();
                lengthofCurves[i] = 0;
            }


            // Runs one task per curve index. Tasks only read inputcurves and write their own
            // dictionary entries.
            System.Threading.Tasks.Parallel.For(0, inputcurves.Length, i =>
            {
                //collecting values into temporary store, so don't have to do this for every voxel
                var pointList = new List<GH_Point>();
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
                // Each bound of the curve's box is widened by half the bead width and snapped to
                // the nearer multiple of voxelSize. Example with voxelSize 10 and beadWidth 4:
                // Min.X 23 becomes 21, remainder 1 is not above 5, so xMin is 20. Max.X 57 becomes
                // 59, remainder 9 is above 5, so xMax is 60. For a negative coordinate the C#
                // remainder is negative, so the else branch runs and the value moves toward zero.
                correctedCoord = inputcurves[i].GetBoundingBox(true).Min.X - layerWidth / 2.0;
                compensation = correctedCoord % voxelSize;
                if (compensation > voxelSize / 2.0)
                {
                    xMin = System.Convert.ToInt32(Math.Round(correctedCoord - compensation + voxelSize));
                }
                else
                {
                    xMin = System.Convert.ToInt32(Math.Round(correctedCoord - compensation));
                }

                correctedCoord = inputcurves[i].GetBoundingBox(true).Max.X + layerWidth / 2.0;
                compensation = correctedCoord % voxelSize;
                if (compensation > voxelSize / 2.0)
                {
                    xMax = System.Convert.ToInt32(correctedCoord - compensation + voxelSize);
                }
                else
                {
                    xMax = System.Convert.ToInt32(correctedCoord - compensation);
                }

                correctedCoord = inputcurves[i].GetBoundingBox(true).Min.Y - layerWidth / 2.0;
                compensation = correctedCoord % voxelSize;
                if (compensation > voxelSize / 2.0)
                {
                    yMin = System.Convert.ToInt32(correctedCoord - compensation + voxelSize);
                }
                else
                {
                    yMin = System.Convert.ToInt32(correctedCoord - compensation);
                }

                correctedCoord = inputcurves[i].GetBoundingBox(true).Max.Y + layerWidth / 2.0;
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
                var z1 = (i + 1) % numVoxels_inZ;
                // Stepping voxelSize from snapped bounds keeps every curve's candidates on one
                // shared grid, so the same XY positions repeat from slice to slice.
                for (int j = xMin; j <= xMax; j = (j + voxelSize))
                {
                    for (int k = yMin; k <= yMax; k = (k + voxelSize))
                    {

                        // The contour is horizontal, so the center of its bounding box gives the
                        // slice height.
                        PtOnCrv = new Point3d(j, k, inputcurves[i].GetBoundingBox(true).Center.Z);
                        GH_Point tempPoint = new GH_Point(PtOnCrv);
                        // With a maximum distance, ClosestPoint succeeds only when the curve
                        // passes within half a bead width of the grid point. t then holds the
                        // curve parameter of the nearest point and becomes the sort key, so voxels
                        // follow the curve's direction.
                        if (inputcurves[i].ClosestPoint(PtOnCrv, out t, layerWidth / 2.0))
                        {
                            pointList.Add(tempPoint);


                            //for when the voxels array contains the mid-point sorting order of the intersection, but not the z-point
                            if (z1 != 1 && numVoxels_inZ > 1)
                            {
                                // Every later slice of a group takes its key from the group's first
                                // contour, so the whole group sorts along one curve.
                                inputcurves[i - i % numVoxels_inZ].ClosestPoint(PtOnCrv, out t);
                            }
                            // For the first slice of a group (i % numVoxels_inZ == 0, which gives
                            // z1 equal to 1 when numVoxels_inZ > 1), t stays the parameter on the
                            // slice's own curve.
                            pointOrder.Add(t);
                        }


                    }
                }
                // Replaces the pre-filled entries for this task's index only.
                list[i] = pointList;
                sortOrder[i] = pointOrder;
                // Kept per curve so the sequential pass can average the lengths of each group.
                lengthofCurves[i] = inputcurves[i].GetLength();


            });

            // allPts receives one branch per completed group, and count is that branch's index.
            GH_Structure<GH_Point> allPts = new GH_Structure<GH_Point>();
            GH_Path path = new GH_Path();
            List<double> lengths = new List<double>();
            List<GH_Point> tempList = new List<GH_Point>();
            List<double> tempSortOrder = new List<double>();

            Int32 count = 0;

            double pathLength = 0;

            // Example with numVoxels_inZ 3: curves 0, 1 and 2 give z1 values of 1, 2 and 0, so
            // curve 2 closes branch 0 holding all three slices' points. Curves left after the last
            // full group stay in tempList and are never appended.
            for (int i = 0; i < inputcurves.Length; i++)
            {
                var z1 = (i + 1) % numVoxels_inZ;
                path = new GH_Path(count);
                if (z1 == 0)
                {
                    // Example: slice lengths 1200, 1210 and 1220 add 1210 to pathLength.
                    lengths.Add(lengthofCurves[i]);
                    // Added only once per group, as the mean length of the group's slices, so the
                    // reported path length counts one contour per printed layer.
                    pathLength = pathLength + lengths.Average();
                    lengths.Clear();

                    tempList.AddRange(list[i]);
                    tempSortOrder.AddRange(sortOrder[i]);

                    GH_Point[] tempListArr = tempList.ToArray();
                    // Array.Sort(keys, items) reorders the points by a copy of the keys. It is not
                    // a stable sort, so points with equal keys, such as the same grid position on
                    // stacked slices, may come out in any order.
                    Array.Sort(tempSortOrder.ToArray(), tempListArr);
                    allPts.AppendRange(tempListArr, path);

                    count++;
                    tempList.Clear();
                    tempSortOrder.Clear();
                }
                else
                {
                    lengths.Add(lengthofCurves[i]);
                    tempList.AddRange(list[i]);
                    tempSortOrder.AddRange(sortOrder[i]);
                }


            }


            // Lengths are taken as millimetres, so dividing by 1000 and rounding to two decimals
            // reports metres. For example, 12340 is shown as 12.34.
            List<string> voxelSettings = new List<string>
            {
                "Voxel size: " + voxelSize.ToString() + " [mm]",
                "Bead width: " + layerWidth.ToString() + " [number of elements]",
                "Layer height: " + layerHeight.ToString() + " [number of elements]",
                "Length of printing path: " + (Math.Round(pathLength/1000,2)).ToString() + " [m]"
            };


            // Sends the layered point tree to the first output and the settings text to the
            // second.
            DA.SetDataTree(0, allPts);
            DA.SetDataList(1, voxelSettings);

        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("a7efecd2-75eb-488d-959d-5a076a60efca"); }
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override System.Drawing.Bitmap Icon => VoxelPrint.Properties.Resources.BrepToVoxel.ToBitmap();
    }


}
