using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using System.Drawing;
using Grasshopper.Kernel.Special;

// In order to load the result of this wizard, you will also need to
// add the output bin/ folder of this project to the list of loaded
// folder in Grasshopper.
// You can use the _GrasshopperDeveloperSettings Rhino command for that.

namespace VoxelPrint
{
    /// <summary>
    /// Grasshopper component that outputs material properties as labelled text; time-dependent
    /// values are kept as formula strings in t.
    /// </summary>
    public class Material : GH_Component
    {
        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public Material()
          : base("Material", "MAT",
              "Material properties to be used by Abaqus",
              "BrivaTix", "VoxelPrint")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Predefined", "Predefined*", "Specify a predefined material. The default material is Weber 145/2 " +
                "\n[AutoList] Right-Click on the component to generate a pre-populated \"Value List\" of available materials", GH_ParamAccess.item);
            pManager.AddTextParameter("Density", "ρ(t)", "Overwrite: Density of the material [tonne/mm³]", GH_ParamAccess.item); //t
            pManager.AddTextParameter("Young's modulus", "E(t)", "Overwrite: Elastic modulus [N/mm²]", GH_ParamAccess.item); //t
            pManager.AddTextParameter("Poisson's ratio", "ν(t)", "Overwrite: Poisson's ratio [-]", GH_ParamAccess.item); //t
            pManager.AddTextParameter("Cohesion", "c(t)", "Overwrite: Cohesion [N/mm²]", GH_ParamAccess.item);
            pManager.AddTextParameter("Friction angle", "φ", "Overwrite: Friction angle [°]", GH_ParamAccess.item);
            pManager.AddTextParameter("Dilation angle", "Ψ", "Overwrite: Dilation angle [°]", GH_ParamAccess.item);

            pManager[0].Optional = true;
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
            pManager[5].Optional = true;
            pManager[6].Optional = true;
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Material", "mat", "A structured list of all material settings", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {

            // First declare variables to be used by the different materials 
            string predefinedmaterial = "";
            string density = "";
            string elasticmodulus = "";
            string poisson = "";
            string cohesion = "";
            string frictionAngle = "";
            string dilationAngle = "";

            // Then check which is the predefined material, if not choose the Weber 145/2 by default

            if (!DA.GetData(0, ref predefinedmaterial))
                predefinedmaterial = "Weber 145/2";

            // Names are matched exactly and case-sensitively; an unmatched name leaves each
            // property empty unless an override input supplies it.
            if (predefinedmaterial == "Weber 115")
            {
                density = "2.0E-9";
                elasticmodulus = @"0.0012 * t + 0.078";
                poisson = "0.24";
                cohesion = "0.0000508 * t + 0.00305";
                frictionAngle = "20";
                dilationAngle = "13";
            }

            if (predefinedmaterial == "Weber 145/2")
            {
                density = "2.0E-9";
                elasticmodulus = @"0.0012 * t + 0.078";
                poisson = "0.24";
                cohesion = "0.0000508 * t + 0.00305";
                frictionAngle = "20";
                dilationAngle = "13";
            }

            if (predefinedmaterial == "Weber 160")
            {
                density = "2.0E-9";
                elasticmodulus = @"0.0012 * t + 0.078";
                poisson = "0.24";
                cohesion = "0.0000508 * t + 0.00305";
                frictionAngle = "20";
                dilationAngle = "13";
            }

            if (predefinedmaterial == "Vertico")
            {
                density = "2.5E-9";
                elasticmodulus = @"0.0032 * t + 0.048";
                poisson = "0.22";
                cohesion = "0.00003 * t + 0.004";
                frictionAngle = "20";
                dilationAngle = "13";
            }

            if (predefinedmaterial == "Heidelberg")
            {
                density = "2.5E-9";
                elasticmodulus = @"0.0032 * t + 0.048";
                poisson = "0.22";
                cohesion = "0.00003 * t + 0.004";
                frictionAngle = "20";
                dilationAngle = "13";
            }

            if (predefinedmaterial == "Sika")
            {
                density = "2.5E-9";
                elasticmodulus = @"0.0032 * t + 0.048";
                poisson = "0.22";
                cohesion = "0.00003 * t + 0.004";
                frictionAngle = "20";
                dilationAngle = "13";
            }

            if (predefinedmaterial == "Ghent 2020-0.1")
            {
                density = "2.5E-9";
                elasticmodulus = @"0.0032 * t + 0.048";
                poisson = "0.22";
                cohesion = "0.00003 * t + 0.004";
                frictionAngle = "20";
                dilationAngle = "13";
            }

            // If inputs are changed, these will be used as the inputs, instead of the preloaded properties

            DA.GetData(1, ref density);
            DA.GetData(2, ref elasticmodulus);
            DA.GetData(3, ref poisson);
            DA.GetData(4, ref cohesion);
            DA.GetData(5, ref frictionAngle);
            DA.GetData(6, ref dilationAngle);

            // store them in a list
            List<string> materialSettings = new List<string>
            {
                "Density: " + density + " [tonne/mm³]",
                "Young's modulus: " + elasticmodulus + " [N/mm²]",
                "Poisson's ratio: " + poisson + " [-]",
                "Cohesion: " + cohesion + " [N/mm²]",
                "Friction angle: "+ frictionAngle + " [°]",
                "Dilation angle: "+ dilationAngle + " [°]",
            };

            // send them to the graph
            DA.SetDataList(0, materialSettings);
        }

        /// <summary>
        /// Adds a right-click menu entry that places a value list of material names wired to the
        /// first input.
        /// </summary>
        protected override void AppendAdditionalComponentMenuItems(System.Windows.Forms.ToolStripDropDown menu)
        {
            Menu_AppendItem(menu, "Create Predefined Material List", CreateMatList).ToolTipText = "Click this to create a pre-populated list of available materials.";
            base.AppendAdditionalComponentMenuItems(menu);
        }

        /// <summary>
        /// Builds the value list in a separate document, then merges it into the canvas so the
        /// addition can be undone as one step.
        /// </summary>
        private void CreateMatList(object sender, EventArgs e)
        {
            GH_DocumentIO doc = new GH_DocumentIO();
            doc.Document = new GH_Document();

            GH_ValueList MatList = new GH_ValueList();
            MatList.ListItems.Clear();
            // Item expressions are quoted so the list outputs a text value that the name
            // comparisons in SolveInstance can match.
            MatList.ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Weber 115", "\"Weber 115\""));
            MatList.ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Weber 145/2", "\"Weber 145/2\""));
            MatList.ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Weber 160", "\"Weber 160\""));
            MatList.ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Vertico", "\"Vertico\""));
            MatList.ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Heilberg", "\"Heidelberg\""));
            MatList.ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Sika", "\"Sika\""));
            MatList.ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("ZenriVel 2020-1", "\"ZenriVel 2020-1\""));
            MatList.ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("ZenriVel 2020-2", "\"ZenriVel 2020-2\""));

            GH_Document ghdoc = OnPingDocument();

            if (doc.Document == null)
                return;

            doc.Document.AddObject(MatList, false, 1);

            PointF pointf2 = Params.Input[0].Attributes.Pivot;
            // Places the list to the left of the first input grip, offset from its pivot.
            MatList.Attributes.Pivot = new PointF(pointf2.X - 180, pointf2.Y - 11);

            Params.Input[0].AddSource(MatList);

            doc.Document.SelectAll();
            doc.Document.ExpireSolution();
            // New IDs keep the merged objects from clashing with objects already in the canvas.
            doc.Document.MutateAllIds();
            IEnumerable<IGH_DocumentObject> objs = doc.Document.Objects;

            ghdoc.DeselectAll();
            ghdoc.UndoUtil.RecordAddObjectEvent("Create Material List", objs);
            ghdoc.MergeDocument(doc.Document);
            // Schedules a recompute shortly afterwards so the newly wired list feeds the
            // component.
            ghdoc.ScheduleSolution(10);
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("7962d120-42bf-44ed-8cd0-a3dcf8d615fc"); }
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override System.Drawing.Bitmap Icon => VoxelPrint.Properties.Resources.materialProp.ToBitmap();
    }
}
