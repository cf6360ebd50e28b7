/*
 * Reorders a list of voxel centroids so that, wherever possible, each voxel at height Z >= 1
 * touches a voxel placed earlier in the list. The voxel size comes from the first settings line
 * and is turned into a contact distance. SolveInstance walks the list, and when a voxel has no
 * close predecessor it rotates later voxels forward into that slot and retries the same index. The
 * reordered list is the only output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Display;
using Rhino.Geometry;
using Rhino;

namespace VoxelPrint
{
    public class VoxReorder : GH_Component
    {
        public VoxReorder()
          : base("VoxReorder", "VoxReorder", "Reorder a list of voxels to solve bad segmentation in Abaqus [Experimental feature]", "BrivaTix", "VoxelPrint")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("PointList", "Pts", "Sorted list of unique voxel controids", GH_ParamAccess.list);
            pManager.AddTextParameter("Voxel_settings", "S", "Settings that were used by the voxelizer", GH_ParamAccess.list);
           
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            
            pManager.AddPointParameter("PointList", "Pts", "Reordered list of unique voxel controids", GH_ParamAccess.list);
            pManager.HideParameter(0);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            
            List<GH_Point> pts = new List<GH_Point>();
            List<string> settings = new List<string>();
          

            if (!DA.GetDataList(0, pts)) return;
            if (!DA.GetDataList(1, settings)) return;
            
           

            //Box parameters
            int colonIndex = settings[0].IndexOf(":");
            int bracketIndex = settings[0].IndexOf("[");
            // Takes the text from two characters after the colon up to the first "[", so a line
            // shaped like "Size: 20[mm]" yields 20; the line must contain both markers.
            int voxelSize = Convert.ToInt32(settings[0].Substring(colonIndex + 2, bracketIndex - colonIndex - 2));
            int switchCount = 0;
            int countVar = 0;
            // Lies between the face distance and the in-plane diagonal: for size 20 it is (20 +
            // 28.28)/2 ≈ 24.14, so face-adjacent centroids (20 apart) count as close and diagonal
            // ones (28.28 apart) do not.
            double safeDist = ((voxelSize + voxelSize * Math.Sqrt(2))/2);


            for (int i = 1; i < pts.Count; i++)
            {

                // Voxels below Z = 1 are never moved from their index, but they still serve as
                // earlier neighbours for the voxels after them.
                if (pts[i].Value.Z >= 1)
                    for (int j = i - 1; j > -1; j--)
                    {
                        
                       //Elements too close to eachother are sorted together
                       if (pts[i].Value.DistanceTo(pts[j].Value) < safeDist)
                       {
                            switchCount = 0;
                            break;
                       }
                       

                       //When the elements are clear, change them

                       if (j == 0)
                       {
                            switchCount += 1;
                            // No later voxel is left to bring forward, so this one stays where it is.
                            if (i + switchCount >= pts.Count)
                            {
                                break;
                            }
                            // The reversals rotate a later voxel into index i: with switchCount 1,
                            // a,b becomes b,a; with 2, a,b,c becomes c,a,b; with 3, countVar drops
                            // to 2 and a,b,c,d becomes d,a,b,c.
                            countVar = switchCount;
                            if (switchCount > 1)
                            {
                                if (switchCount % 2 != 0)
                                {
                                    countVar -= 1;
                                }
               
                                    
                            }
                            for (int n = 0; n < countVar; n++)
                            {
                                pts.Reverse(i + n, (1 + switchCount) - n);
                            }
                            
                                
                            // Stepping i back makes the outer loop test the newly placed voxel at
                            // the same index.
                            i = i - 1;
                       }
                            
                    }


            }

            DA.SetDataList(0, pts);

        }



        public override GH_Exposure Exposure => GH_Exposure.obscure;

        protected override System.Drawing.Bitmap Icon => VoxelPrint.Properties.Resources.voxreorder.ToBitmap();


        public override Guid ComponentGuid => new Guid("ac2a84a7-03da-47aa-93ce-751944ef3c80");
    }
}
