using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using System.Drawing;

// In order to load the result of this wizard, you will also need to
// add the output bin/ folder of this project to the list of loaded
// folder in Grasshopper.
// You can use the _GrasshopperDeveloperSettings Rhino command for that.

namespace VoxelPrint
{
    /// <summary>
    /// Grasshopper component that joins voxel settings, material settings and print speed into one
    /// list of labelled lines.
    /// </summary>
    public class PrintSettings : GH_Component
    {
        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public PrintSettings()
          : base("PrintSettings", "Settings",
              "Print settings to be used by Abaqus",
              "BrivaTix", "VoxelPrint")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Voxel_settings", "S", "Settings that were used by the voxelizer", GH_ParamAccess.list);
            pManager.AddTextParameter("Material", "mat", "A structured list of all material settings", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Print_speed", "v", "The printing speed in mm/s " +
                "\nDefault speed is 100 mm/s", GH_ParamAccess.item, 100);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Print_Settings", "allSettings", "A structured list of all print settings", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // declareer variables
            List<string> allSettings = new List<string>();
            List<string> voxelSettings = new List<string>();
            List<string> materialSettings = new List<string>();

            int printSpeed = 100;
            // Use the DA object to retrieve the data
            if (!DA.GetDataList(0, voxelSettings)) return;
            if (!DA.GetDataList(1, materialSettings)) return;
            if (!DA.GetData(2, ref printSpeed)) return;

            // Check if the print speed is positive, else stop 
            if (printSpeed < 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "The Print speed must be positive");
                return;
            }
            // Put all the inputs into a standard data type to feed it to the .py file
            allSettings.AddRange(voxelSettings);
            allSettings.AddRange(materialSettings);

            allSettings.Add("Print speed: " + printSpeed.ToString() + " [mm/s]");
            // Send it to the Memory
            DA.SetDataList(0, allSettings);
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("6dc02ac7-0345-4a98-a180-9d00ac2d5f99"); }
        }
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override System.Drawing.Bitmap Icon => VoxelPrint.Properties.Resources.printSettings.ToBitmap();

    }
}
