/*
 * Registers the plug-in with Grasshopper by reporting its name, description, author fields and a
 * fixed Guid that identifies the assembly; the Icon getter returns null, so no assembly icon is
 * shown.
 */
using Grasshopper.Kernel;
using System;
using System.Drawing;

namespace VoxelPrint
{
    public class LabCompInfo : GH_AssemblyInfo
    {
        public override string Name => "VoxelPrint";
        
        public override Bitmap Icon
        {
            get
            {
                return null;

            }
        }


        public override string Description => "GH plug-in for simulation of 3D Printing of Concrete";

        public override Guid Id => new Guid("9ef683f1-fa1a-4f28-a971-5cf2374d13e7");

        public override string AuthorName => "Alex Sample";

        public override string AuthorContact => "alex.sample@lab.example";



       
    }
}
