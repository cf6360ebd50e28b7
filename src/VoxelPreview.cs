/*
 * Draws every input centroid as a cube of the voxel size, using its own colours in place of the
 * default Grasshopper preview. SolveInstance builds one preview item per point, in the tree's
 * branch-by-branch order, and grows a bounding box that ClippingBox reports to the viewport. The
 * run flag stays 0 until that work finishes, and both draw overrides return early while it is 0. A
 * context-menu choice switches viewStyle between a single colour and colours that alternate per
 * branch, then recomputes the solution.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Display;
using Rhino.Geometry;
using Grasshopper.Kernel.Data;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace VoxelPrint
{
    public class VoxelPreview : GH_Component
    {
        /// <summary>
        /// One preview item per box, in the same order as the points in pts; the per-branch drawing
        /// relies on that match.
        /// </summary>
        private List<IGH_PreviewData> _items;
        private BoundingBox _bb;
        /// <summary>
        /// Set to 1 only after _items and _bb are rebuilt; when an input is missing, SolveInstance
        /// returns with it still 0 and nothing is drawn.
        /// </summary>
        private int run;
        /// <summary>
        /// Kept from the last solution so DrawViewportMeshes can walk the branch sizes.
        /// </summary>
        private GH_Structure<GH_Point> pts;
        /// <summary>
        /// 1 draws every box in one colour; 2 alternates colours between branches.
        /// </summary>
        private int viewStyle = 1;

        public VoxelPreview()
          : base("VoxelPreview", "VPreview", "Custom preview of the voxels", "BrivaTix", "VoxelPrint")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "Pts", "List of voxel controids", GH_ParamAccess.tree);
            pManager.AddTextParameter("Voxel_settings", "S", "Voxel settings to be used by the preview", GH_ParamAccess.list);

            pManager[0].Optional = true;
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //initiate variable for preview
            run = 0;
            List<string> settings = new List<string>();

            if (!DA.GetDataTree(0, out pts)) return;
            if (!DA.GetDataList(1, settings)) return;
            

            //Box parameters
            int colonIndex = settings[0].IndexOf(":");
            int bracketIndex = settings[0].IndexOf("[");
            int voxelSize = Convert.ToInt32(settings[0].Substring(colonIndex + 2, bracketIndex - colonIndex - 2));

            //create boxes
            List<Box> pBoxes = new List<Box>();
            Vector3d zVect = new Vector3d(0,0, 1);
            // Dividing by 2.0 keeps odd sizes exact: size 5 gives -2.5 to 2.5, and the symmetric
            // intervals on a plane through the point centre each box on its point with its Z axis
            // vertical.
            Interval vInterval = new Interval(-voxelSize / 2.0, (voxelSize / 2.0));
            foreach (GH_Point pt in pts)
            {
                pBoxes.Add(new Box(new Plane(pt.Value, zVect), vInterval, vInterval, vInterval));
            }

            //init
            _items = new List<IGH_PreviewData>();
            _bb = BoundingBox.Empty;

            //project boxes to preview mesh
            foreach (Box box in pBoxes)
            {
                _bb.Union(box.BoundingBox);
                _items.Add(GH_Convert.ToGeometricGoo(box) as IGH_PreviewData);
            }

             run = 1;
            

        }

        public override BoundingBox ClippingBox
        {
            get
            {
                return _bb;
            }
        }

        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            if (run == 0)
                return;
            if (_items == null)
                return;
            foreach (IGH_PreviewData igPreviewData in _items)
            {
                GH_PreviewWireArgs args1 = new GH_PreviewWireArgs(args.Viewport, args.Display, Color.Black, args.DefaultCurveThickness);
                // Edges are drawn in black for every item except meshes, which only get edges when
                // Grasshopper's mesh-edge preview setting is on.
                if (!(igPreviewData is GH_Mesh) || CentralSettings.PreviewMeshEdges)
                    igPreviewData.DrawViewportWires(args1);
            }
        }

        public override void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            if (run == 0)
                return;
            if (_items == null)
                return;
            GH_PreviewMeshArgs args1 = new GH_PreviewMeshArgs(args.Viewport, args.Display, new DisplayMaterial(Color.Coral), args.MeshingParameters);
            // In layer mode the emission of this shared material is set again for each branch
            // before that branch's boxes are drawn.
            args1.Material.Diffuse = Color.Black;
            args1.Material.Emission = Color.SteelBlue;

            if(viewStyle == 1)
            {
            for (int j = 0; j < _items.Count; j++)
                _items[j].DrawViewportMeshes(args1);
            return;
          }

            int n = 0;
            for (int j = 0; j < pts.Branches.Count; j++)
            {
                // Branch 0 and every even index get steel blue and odd indices coral, so adjacent
                // branches differ; n advances through _items in step with the points, so each box
                // takes its branch's colour.
                if ((j + 1) % 2 == 0)
                {
                  args1.Material.Emission = Color.Coral;

                }
                    

                if ((j + 1) % 2 == 1)
                {
             
                    args1.Material.Emission = Color.SteelBlue; 
                }
                for (int i = 0; i < pts.Branches[j].Count; i++)
                {
                    _items[n].DrawViewportMeshes(args1);
                    n++;
                }
                   
                
                
            }
        }

        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
        {



            GH_DocumentObject.Menu_AppendItem(menu, "One color", setColorMenu1).ToolTipText = "Click this to show all voxels in one color style";
            GH_DocumentObject.Menu_AppendItem(menu, "Show layers", setColorMenu2).ToolTipText = "Click this to show concurrent layers in different color styles";
            base.AppendAdditionalComponentMenuItems(menu);
        }
        private void setColorMenu1(Object sender, EventArgs e)
        {
            viewStyle = 1;
            // Expiring the solution recomputes the component and redraws the viewport with the new
            // style.
            this.ExpireSolution(true);
        }
        private void setColorMenu2(Object sender, EventArgs e)
        {
            viewStyle = 2;
            this.ExpireSolution(true);
        }


        public override GH_Exposure Exposure => GH_Exposure.primary;
        

        protected override System.Drawing.Bitmap Icon => VoxelPrint.Properties.Resources.Voxpreview.ToBitmap();


        public override Guid ComponentGuid => new Guid("a0657436-a9bc-49eb-9420-b7cbe9e23472");
    }
}
