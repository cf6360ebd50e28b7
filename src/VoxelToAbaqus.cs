/*
 * Turns a tree of voxel centroids and a list of print settings into the lines of an Abaqus input
 * file that simulates the print step by step. SolveInstance parses the settings, checks the step
 * count and calls CreateFile. CreateFile numbers elements and nodes on a regular grid and splits
 * the flattened points into consecutive groups, one per analysis step. It then writes node and
 * element sets, temperature amplitudes, temperature-dependent material tables and the steps. Every
 * group after the first is removed in the first step and added back in its own step, while its
 * temperature rises from 0, so the temperature-indexed material tables follow the time since each
 * group was added. The resulting lines go to the output and are written to disk only when Write is
 * true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Data;
using System.Globalization;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Display;
using Rhino.Geometry;


namespace VoxelPrint
{
    public class VoxelToAbaqus : GH_Component
    {
        public VoxelToAbaqus()
          : base("VoxelToAbaqus", "ToAbaqus", "Generates the Input file for Abaqus", "BrivaTix", "VoxelPrint")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Points", "Pts", "List of voxel controids", GH_ParamAccess.tree);
            pManager.AddTextParameter("Print_Settings", "allSettings", "A structured list of all print settings", GH_ParamAccess.list);
            pManager.AddIntegerParameter("number_of_Steps", "numStep", "Number of (analysis) steps in Abaqus \nDefault number of steps is 10", GH_ParamAccess.item, 10);
            pManager.AddTextParameter("filepath", "filepath", "Give the location for the INP file", GH_ParamAccess.item, "C:\\Temp\\VoxelPrint.inp");
            pManager.AddBooleanParameter("Write_file", "Write", "If true, file will be written to specified location", GH_ParamAccess.item, false);


        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Abaqus Input file", "INP", "This is your Abaqus Input file. Goodluck!", GH_ParamAccess.tree);

        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Structure<GH_Point> pts;
            List<string> settings = new List<string>();
            int numSteps = 0;
            string fileName = "";
            bool writeOn = false;
           
            if (!DA.GetDataTree(0, out pts)) return;
            // Each setting is read as the text between the colon (plus two characters) and the
            // first "[": index 0 is the voxel size, 1 and 2 the layer width and height, 3 the
            // total length, 4 to 9 the density, Young's modulus, Poisson, cohesion, friction and
            // dilatation formulas, and 10 the print speed. The list needs at least 11 lines in
            // this order.
            if (!DA.GetDataList(1, settings)) return;
            if (!DA.GetData(2, ref numSteps)) return;
            if (!DA.GetData(3, ref fileName)) return;
            if (!DA.GetData(4, ref writeOn)) return;

            //Box parameters
            int colonIndex = settings[0].IndexOf(":");
            int bracketIndex = settings[0].IndexOf("[");
            int voxelSize = Convert.ToInt32(settings[0].Substring(colonIndex + 2, bracketIndex - colonIndex - 2));

            //Layer parameters
            colonIndex = settings[1].IndexOf(":");
            bracketIndex = settings[1].IndexOf("[");
            int layerWidth = Convert.ToInt32(settings[1].Substring(colonIndex + 2, bracketIndex - colonIndex - 2));

            colonIndex = settings[2].IndexOf(":");
            bracketIndex = settings[2].IndexOf("[");
            int layerHeight = Convert.ToInt32(settings[2].Substring(colonIndex + 2, bracketIndex - colonIndex - 2));


            //stopTime
            colonIndex = settings[3].IndexOf(":");
            bracketIndex = settings[3].IndexOf("[");
            // Scaled by 1000 before use, so a value of 12 becomes 12000 in the step-time
            // calculation in CreateFile.
            double totalLength = Convert.ToDouble(settings[3].Substring(colonIndex + 2, bracketIndex - colonIndex - 2))*1000;

            //Material formulas
            colonIndex = settings[4].IndexOf(":");
            bracketIndex = settings[4].IndexOf("[");
            // Formulas stay as text; CreateFile substitutes a time for t and evaluates them once
            // per table row.
            string density = settings[4].Substring(colonIndex + 2, bracketIndex - colonIndex - 2);

            colonIndex = settings[5].IndexOf(":");
            bracketIndex = settings[5].IndexOf("[");
            string youngs = settings[5].Substring(colonIndex + 2, bracketIndex - colonIndex - 2);

            colonIndex = settings[6].IndexOf(":");
            bracketIndex = settings[6].IndexOf("[");
            string poisson = settings[6].Substring(colonIndex + 2, bracketIndex - colonIndex - 2);

            colonIndex = settings[7].IndexOf(":");
            bracketIndex = settings[7].IndexOf("[");
            string cohesion = settings[7].Substring(colonIndex + 2, bracketIndex - colonIndex - 2);

            colonIndex = settings[8].IndexOf(":");
            bracketIndex = settings[8].IndexOf("[");
            string friction = settings[8].Substring(colonIndex + 2, bracketIndex - colonIndex - 2);

            colonIndex = settings[9].IndexOf(":");
            bracketIndex = settings[9].IndexOf("[");
            string dilatation = settings[9].Substring(colonIndex + 2, bracketIndex - colonIndex - 2);

            //printspeed
            colonIndex = settings[10].IndexOf(":");
            bracketIndex = settings[10].IndexOf("[");
            int printspeed = Convert.ToInt32(settings[10].Substring(colonIndex + 2, bracketIndex - colonIndex - 2));

          

            //Errors
            if(numSteps > pts.DataCount)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "The number of steps should be smaller than the number of voxels");
                return;
            }
            // Together with the check above, this keeps the step count between 2 and the number of
            // points.
            if (numSteps < 2)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "The number of steps should be at least 2");
                return;
            }
          

            //Abaqus Writrer
            List<string> all = CreateFile(pts, voxelSize, layerWidth, layerHeight, numSteps, totalLength, density, youngs, poisson, cohesion, friction, dilatation, printspeed, fileName, writeOn);
            // CreateFile returns null when the points cannot be split over the steps; nothing is
            // written in that case.
            if (writeOn && all != null)
            {
                File.WriteAllLines(fileName, all);
            }
            DA.SetDataList(0, all);
            Message = "Version 1.0.3";

        }

        /// <summary>
        /// Flattening the tree first puts every point in one branch, so its enumeration order
        /// becomes the order in which voxels turn into elements and are split into step groups; the
        /// input order therefore decides which voxels are activated together.
        /// </summary>
        private List<string> CreateFile(GH_Structure<GH_Point> pts, int voxelSize, int layerWidth, int layerHeight, int numsteps, double totalLength, string density, string youngs, string poisson, string cohesion, string friction, string dilatation, double printspeed, string fileName, bool writeOn)
        {
            //variables
            pts.FlattenData();
            List<Point3d> p = new List<Point3d>();
            Point3d pt = new Point3d();

            //load points from Grasshopper
            foreach (var point in pts)
            {
                GH_Convert.ToPoint3d(point, ref pt, GH_Conversion.Primary);
                p.Add(pt);
            }

            //create a boundingbox and add everything necessary
            BoundingBox bBox = new BoundingBox(p);
            int numPoints = p.Count;
            Point3d[] controids = new Point3d[p.Count];
            int[] xcoords = new int[numPoints];
            int[] ycoords = new int[numPoints];
            int[] zcoords = new int[numPoints];

            Point3d boxMin = new Point3d(bBox.Min);
            Point3d boxMax = new Point3d(bBox.Max);
            Vector3d min1 = new Vector3d(boxMin);
            // Number of voxel columns along X: points spanning 0 to 40 with size 20 give (40 +
            // 20)/20 = 3, and ymax does the same for Y. Nodes lie on a grid that is one wider in
            // each direction.
            int xmax = Convert.ToInt32((boxMax.X - boxMin.X + voxelSize)/(voxelSize));
            int ymax = Convert.ToInt32((boxMax.Y - boxMin.Y + voxelSize)/(voxelSize));
            int[] idVoxel = new int[numPoints];
           List<string> voxel = new List<string>();
            // Each following line is one voxel: its label, then n1,n2,n4,n3 around the bottom face
            // and n5,n6,n8,n7 around the top face in the same sense, the corner order of the C3D8
            // brick. All labels are shifted by one so numbering starts at 1.
            voxel.Add("*Element, type=C3D8, elset=Set-all");

            List<int> idNodes = new List<int>();
            // Voxels per step, rounded up. The check rejects counts whose last step would be
            // empty: 10 points over 4 steps gives 3 per step and groups of 3,3,3,1, while 9 points
            // over 4 steps gives 3 per step, 9 <= 3*3, and is rejected.
            int voxinpart = (int)Math.Ceiling(numPoints / (double)numsteps);
            if (numPoints <= ((numsteps - 1) * Math.Ceiling(numPoints / (double)numsteps))) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No solution. Please choose a different number of steps");
                return null; }


            for (int i = 0; i < numPoints; i++)
            {
                // Convert.ToInt32 below rounds each shifted coordinate divided by the size to the
                // nearest integer, so centroids slightly off the grid still map to their index.
                controids[i] = p[i] - min1;

                //convert from coordinates to the number of voxel, so these are whole numbers 
                xcoords[i] = Convert.ToInt32(controids[i].X/voxelSize);
                ycoords[i] = Convert.ToInt32(controids[i].Y/voxelSize);
                zcoords[i] = Convert.ToInt32(controids[i].Z/voxelSize);
                
                // Element id in row-major order over an xmax by ymax layer: x + y*xmax +
                // z*xmax*ymax.
                idVoxel[i] = xcoords[i]+ ((ycoords[i] * xmax) + (zcoords[i] * xmax * ymax));

                //defining the 8 nodes that make up a voxel/brick.
                int n1 = idVoxel[i] + ycoords[i] + zcoords[i] * (xmax + 1 + ymax);
                // n2 is one node further in X, n3 one row further in Y than n1, and n4 both; n5 to
                // n8 repeat the bottom four one node layer higher.
                int n2 = n1 + 1;
                int n3 = n2 + xmax;
                int n4 = n3 + 1;
                int n5 = n1 + (xmax + 1) * (ymax + 1);
                int n6 = n5 + 1;
                int n7 = n6 + xmax;
                int n8 = n7 + 1;

                //create the list of voxels
                voxel.Add(Convert.ToString(idVoxel[i]+1)+","+Convert.ToString(n1+1) + "," + Convert.ToString(n2 + 1) + "," + Convert.ToString(n4 + 1) + "," + Convert.ToString(n3 + 1) + "," + Convert.ToString(n5 + 1) + "," + Convert.ToString(n6 + 1) + "," + Convert.ToString(n8 + 1) + "," + Convert.ToString(n7 + 1));

                //create a list of all nodes. To be simplified later when all nodes are sorted 
                idNodes.Add(n1);
                idNodes.Add(n2);
                idNodes.Add(n4);
                idNodes.Add(n3);
                idNodes.Add(n5);
                idNodes.Add(n6);
                idNodes.Add(n8);
                idNodes.Add(n7);

                
            }

            //Cleaning up the nodes
            //sorting and amount
            //in this section of the automatic writer, we rewrite all the nodes so no node is mentioned twice
            List<int> includedNodesSort = idNodes.Distinct().ToList();
            includedNodesSort.Sort();
            int numNodes = includedNodesSort.Count();
            List<string> nodes = new List<string>();
            nodes.Add("*Node");
            int nx;
            int ny;
            int nz;
            for (int i = 0; i < numNodes; i++)
            {
                // Decodes a node id back into grid indices, the inverse of the n1 formula.
                // Coordinates are index times voxel size, so the mesh starts at the origin
                // wherever the points originally lay.
                nx = includedNodesSort[i] % (xmax + 1);
                ny = includedNodesSort[i] / (xmax + 1) % (ymax + 1);
                nz = includedNodesSort[i] / ((xmax + 1) * (ymax + 1));

                nodes.Add(Convert.ToString(includedNodesSort[i] + 1) + "," + Convert.ToString(voxelSize * nx) + "," + Convert.ToString(voxelSize * ny) + "," + Convert.ToString(voxelSize * nz));
            }

            //setting the beginning of the Abaqus Input File
            List<string> inteDoen = new List<string>()
            {
                "*Heading",
                "*Preprint, echo=NO, model=NO, history=NO, contact=NO",
                "**PARTS",
                "*Part, name=Part-1"
            };

            //Nset parts
            List<string> nset = new List<string> ();
            nset.Add("*Nset, nset=Set-Ground");
            
            int i1 = 0;
            string nset1 = null;
            // Ground nodes are those in the bottom node layer, with ids below (xmax+1)*(ymax+1);
            // since the list is sorted, the loop stops at the first node above it.
            while(includedNodesSort[i1] < (xmax+1) * (ymax+1))
            {
               nset1 = nset1 + (includedNodesSort[i1] + 1).ToString()+",";
                // A line break after every 16th label keeps data lines at 16 entries or fewer; the
                // final trailing comma is removed after the loop.
                if (i1 % 16 == 15)
                {
                    nset1 += Environment.NewLine;
                    
                }
                 i1++;
            }
            nset1 = nset1.Remove(nset1.Length - 1);
            nset.Add(nset1);

            //Nset to analyse per step
            List<string> numberOfStepNodes = new List<string>();
            int k = 0;
            int jmax = 0;
            // Step i takes elements i*voxinpart through i*voxinpart + voxinpart - 1, and voxel[0]
            // is the header, hence the +1. Each element line without its label becomes a data line
            // of node set Part-(i+1). k counts the elements used so far, so the shorter last step
            // stops early: with 10 points and 4 steps, k reaches 9 before the last step, its inner
            // loop runs zero times, and only voxel[10] is added.
            for (int i = 0; i < numsteps; i++)
            {
                numberOfStepNodes.Add("*Nset, nset=Part-" + (i+1).ToString());
                int j;
                for (j = jmax; j < voxinpart - 1 && k<voxel.Count-2; j++,k++)
                {
                    // The appended comma makes every node line except the last of a step end with
                    // one, so the list continues onto the next data line.
                    string line = voxel[j + 1 + i * voxinpart] + ",";
                    int index = line.IndexOf(',');
                    numberOfStepNodes.Add(line.Substring(index + 1));
                    
                }
                string line2 = voxel[j + 1 + i * voxinpart];
                int index2 = line2.IndexOf(',');
                numberOfStepNodes.Add(line2.Substring(index2 + 1));
                k++;
                jmax = 0;

            }
          
            //Element sets
            List<string> eset = new List<string>();
            k = 0; jmax = 0;
            for (int i = 0; i < numsteps; i++) {
                 eset.Add("*Elset, elset=Part-" + (i + 1).ToString());
                string es = null;
                // Uses the same grouping as the node sets but lists element labels. k stops at the
                // total element count, and a break is inserted when the count within the step
                // reaches 15, 31 and so on.
                for (int j = jmax; j < voxinpart && k < voxel.Count - 1; k++)
                {
                    es = es + (idVoxel[j + i * voxinpart] + 1).ToString() + ",";
                    j++;
                    if (j % 16 == 15)
                    {
                        es += Environment.NewLine;

                    }

                }
                // A step with no elements produces no data line.
                if (es != null)
                {
                    es = es.Remove(es.Length - 1);
                    eset.Add(es);

                }
                jmax = 0; }

            //closing the part and assembly
            List<string> part2 = new List<string>()
            {
                "*Solid Section, elset=Set-all, material=Concrete",
                ",",
                "*End Part",

            };

            List<string> assembly = new List<string>()
            {
                "**ASSEMBLY",
                "*Assembly, name=Assembly",
                "*Instance, name=Model, part=Part-1",
                "*End Instance",
                "*End Assembly"
            };

            //creeëren amplitude
            List<string> amplitude = new List<string>();
            for (int i = 0; i < numsteps; i++)
            {
                // For step i+1 the temperature is 0 up to total time i and then rises linearly to
                // numsteps at total time numsteps+i; with 10 steps, Amp-3 reads 2, 0., 12, 10.
                // Each step below has a time period of 1, so a group starts at 0 when its step
                // begins and gains 1 per step.
                amplitude.Add("*Amplitude, name=Amp-" + (i + 1).ToString() + ", time=TOTAL TIME");
                amplitude.Add(i.ToString() + ",   0.,   " + (numsteps + i).ToString() + ",   " + (numsteps).ToString() + ".");
            }

            //Setting up material properties 
            //density
            DataTable dt = new DataTable();

            // Time for one step's share of the print length: a total length of 12 (12000 after
            // scaling), 10 steps and speed 100 give 12, and timestep becomes 12/60 = 0.2.
            double timespan;
            // A speed of 0 makes every table row evaluate at t = 0.
            if (printspeed == 0)
            {
                timespan = 0;
            }
            else
            {
                timespan = totalLength / numsteps / printspeed;
            }
            
            double timestep = timespan / 60;
            List<string> dens = new List<string>();

            // Row i evaluates the formula at t = i*timestep and stores it at temperature i, so a
            // group at temperature i uses the material state i steps after it was added. Every
            // letter t in the formula is replaced, so the formula may use that letter only as the
            // time variable.
            for (int i = 0; i < numsteps + 1; i++)
            {
                // Invariant culture keeps a dot as the decimal separator in the substituted time.
                string t2 = Convert.ToString(i * timestep, CultureInfo.InvariantCulture);
                string line = Convert.ToString(dt.Compute(density.Replace("t", t2), null), CultureInfo.InvariantCulture);
                dens.Add(line + ",    " + (i).ToString() + ".");
            }
            //Ym and poisson ratio
            List<string> elast = new List<string>();
            for (int i = 0; i < numsteps + 1; i++)
            {
                string t2 = Convert.ToString(i * timestep, CultureInfo.InvariantCulture);
                string ln1 = Convert.ToString(dt.Compute(youngs.Replace("t", t2), null), CultureInfo.InvariantCulture);
                string ln2 = Convert.ToString(dt.Compute(poisson.Replace("t", t2), null), CultureInfo.InvariantCulture);
                elast.Add(ln1 + ", " + ln2 + ",   " + (i).ToString() + ".");
            }

            //friction and dilatation angle
            List<string> mohr = new List<string>();
            for (int i = 0; i < numsteps + 1; i++)
            {
                string t2 = Convert.ToString(i * timestep, CultureInfo.InvariantCulture);
                string ln1 = Convert.ToString(dt.Compute(friction.Replace("t", t2), null), CultureInfo.InvariantCulture);
                string ln2 = Convert.ToString(dt.Compute(dilatation.Replace("t", t2), null), CultureInfo.InvariantCulture);
                mohr.Add(ln1 + ", " + ln2 + ",   " + (i).ToString() + ".");
            }

            //cohesion hardening
            List<string> plast = new List<string>();
            for (int i = 0; i < numsteps + 1; i++)
            {
                string t2 = Convert.ToString(i * timestep, CultureInfo.InvariantCulture);
                string ln = Convert.ToString(dt.Compute(cohesion.Replace("t", t2), null), CultureInfo.InvariantCulture);
                // Each row gives a cohesion at plastic strain 0 for temperature i.
                plast.Add(ln + ",   0.,   " + (i).ToString() + ".");
            }

            //creating the material settings file
            List<string> material = new List<string>();
            material.Add("**MATERIALS");
            material.Add("*Material, name=Concrete");
            //Density
            material.Add("*Density");
            material.AddRange(dens);
            //elasticity
            material.Add("*Elastic");
            material.AddRange(elast);
            //plasticity
            material.Add("*Mohr Coulomb");
            material.AddRange(mohr);
            material.Add("*Mohr Coulomb Hardening");
            material.AddRange(plast);
            //rest
            material.Add("**BOUNDARY CONDITIONS");
            material.Add("**Name: BC-1 Type: Displacement/Rotation");
            material.Add("*Boundary");
            // Fixes all three displacement components of the ground nodes; the Model. prefix names
            // the instance created in the assembly.
            material.Add("Model.Set-Ground, 1, 1");
            material.Add("Model.Set-Ground, 2, 2");
            material.Add("Model.Set-Ground, 3, 3");
            material.Add("**------------------------------------------------------------");

            //Structural analysis
            //First step
            List<string> stepInitial = new List<string>();
            stepInitial.Add("*Step, name=Step-1, nlgeom=YES, inc=300");
            // A static step with automatic stabilization, an initial increment of 0.05 and a time
            // period of 1, which the amplitude timing depends on.
            stepInitial.Add("*Static, stabilize");
            stepInitial.Add("0.05, 1., 1e-25, 1.");
            stepInitial.Add("*Dload");
            // Gravity load of 9810 along negative Z on the whole model.
            stepInitial.Add(",GRAV, 9810., 0., 0., -1.");
            stepInitial.Add("*Temperature, amplitude=Amp-1");
            stepInitial.Add("Model.Part-1, 1.");
            //RemoveAct
            stepInitial.Add("*Model Change, remove");
            // Every group except Part-1 is deactivated in the first step, so only the first group
            // carries load there.
            for (int i = 2; i < numsteps + 1; i++)
            {
                stepInitial.Add("Model.Part-" + (i).ToString());
            }
            //wrap-up
            stepInitial.Add("*Restart, write, frequency=0");
            stepInitial.Add("*Output, field");
            stepInitial.Add("*Node Output");
            stepInitial.Add("U,");
            stepInitial.Add("*Element Output, directions=YES");
            stepInitial.Add("PE, PEEQ, S, TEMP");
            stepInitial.Add("*Output, history");
            stepInitial.Add("*Energy Output");
            stepInitial.Add("ETOTAL,");
            stepInitial.Add("*End Step");

            /* STEPS 2 TO N */
            List<string> stepsVarius = new List<string>();
            for (int i = 2; i < numsteps + 1; i++)
            {
                stepsVarius.Add("**----------------------------------------------------");
                stepsVarius.Add("*Step, name=Step-" + (i).ToString() + ", nlgeom=YES, inc=300");
                stepsVarius.Add("*Static, stabilize");
                stepsVarius.Add("0.05, 1., 1e-25, 1.");
                stepsVarius.Add("*Dload");
                stepsVarius.Add(",GRAV, 9810., 0., 0., -1.");
                stepsVarius.Add("*Temperature, amplitude=Amp-" + (i).ToString());
                stepsVarius.Add("Model.Part-" + (i).ToString() + ", 1.");
                // Reactivates this step's group, whose temperature amplitude was started just
                // above.
                stepsVarius.Add("*Model Change, add=WITH STRAIN");
                stepsVarius.Add("Model.Part-" + (i).ToString());
                stepsVarius.Add("*Restart, write, frequency=0");
                stepsVarius.Add("*Output, field");
                stepsVarius.Add("*Node Output");
                stepsVarius.Add("U,");
                stepsVarius.Add("*Element Output, directions=YES");
                stepsVarius.Add("PE, PEEQ, S, TEMP");
                stepsVarius.Add("*Output, history");
                stepsVarius.Add("*Energy Output");
                stepsVarius.Add("ETOTAL,");
                stepsVarius.Add("*End Step");
            }

            //Writing the data file
            List<string> finaal = new List<string>();
            // Sections are appended in input-file order: part data with nodes, elements, sets and
            // section, then the assembly, amplitudes, materials with boundary conditions, and
            // finally the steps.
            finaal.AddRange(inteDoen);
            finaal.AddRange(nodes);
            finaal.AddRange(voxel);
            finaal.AddRange(nset);
            finaal.AddRange(numberOfStepNodes);
            finaal.AddRange(eset);
            finaal.AddRange(part2);
            finaal.AddRange(assembly);
            finaal.AddRange(amplitude); //alle stappen
            finaal.AddRange(material);
            finaal.AddRange(stepInitial);
            finaal.AddRange(stepsVarius);

           
            return finaal;
        }

 

        /// <summary>
        /// Base64-decodes Data and runs it through a DES decryptor keyed with the UTF-8 bytes of
        /// Key, then reads the result back as UTF-8. DES accepts only 8-byte keys, so Key must
        /// encode to exactly 8 bytes.
        /// </summary>
        public string DecryptData(string Data, string Key)
        {
            byte[] keyArr;
            byte[] IV = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };


            keyArr = System.Text.Encoding.UTF8.GetBytes(Key);

            byte[] toEncryptArray = Convert.FromBase64String(Data);

            DESCryptoServiceProvider des = new DESCryptoServiceProvider();

            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(keyArr, IV), CryptoStreamMode.Write);
            cs.Write(toEncryptArray, 0, toEncryptArray.Length);
            cs.FlushFinalBlock();
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        /// <summary>
        /// Returns the physical address of the first network interface whose status is Up, as hex
        /// digits, or an empty string when no interface is up.
        /// </summary>
        private string GetMacAddress()
        {
            String firstMacAddress = NetworkInterface
                .GetAllNetworkInterfaces()
                .Where(nic => nic.OperationalStatus == OperationalStatus.Up)
                .Select(nic => nic.GetPhysicalAddress().ToString())
                .FirstOrDefault() ?? string.Empty;
            return firstMacAddress;
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override System.Drawing.Bitmap Icon => VoxelPrint.Properties.Resources.VoxelToInput.ToBitmap();


        public override Guid ComponentGuid => new Guid("a099d7f9-d59a-4dd0-9de1-73b9e5406c25");
    }
}
