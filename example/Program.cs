// The example host: it does Grasshopper's part for VoxelPrint on the stand-in of stubs/ (load the
// plug-in, place and wire its components, take the user's values, solve, click, show).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Rhino.Geometry;

namespace VoxelPrint.Example
{
    /// <summary>
    /// Runs VoxelPrint on the polylines of a text file: Example.exe PATHS [--brep HEIGHT] [--reorder]
    /// [NAME=VALUE ...] [--click "TEXT" ...] [--pick N ...].
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            // Loads the plug-in as Grasshopper does: its assembly info, then every component type.
            Assembly plugin = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VoxelPrint.dll"));
            // Takes the first type deriving from GH_AssemblyInfo; First throws if the DLL has
            // none, and the type needs a public parameterless constructor.
            GH_AssemblyInfo info = (GH_AssemblyInfo)Activator.CreateInstance(plugin.GetTypes().First(t => t.IsSubclassOf(typeof(GH_AssemblyInfo))));
            Console.WriteLine($"Plug-in {info.Name}: {info.Description}; {info.AuthorName} <{info.AuthorContact}>; id {info.Id}");
            // Creates one instance of each concrete component type; constructing one registers its
            // inputs and outputs, which fixes the parameter indices used below.
            List<GH_Component> components = plugin.GetTypes().Where(t => t.IsSubclassOf(typeof(GH_Component)) && !t.IsAbstract)
                .Select(t => (GH_Component)Activator.CreateInstance(t)).ToList();
            foreach (GH_Component component in components)
                Console.WriteLine($"  {component.Name} ({component.NickName}) in {component.Category}/{component.SubCategory}, {component.Exposure}, icon {component.Icon_24x24.Width}x{component.Icon_24x24.Height}");

            // Each non-blank line is one polyline of whitespace-separated x,y,z points read in
            // invariant culture, so "0,0,0 10,0,0 10,5,0" gives a two-segment curve; coordinates
            // past the third are ignored.
            List<Curve> curves = File.ReadAllLines(args[0]).Where(l => l.Trim().Length > 0)
                .Select(l => (Curve)new PolylineCurve(l.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)
                    .Select(p => p.Split(',').Select(c => double.Parse(c, CultureInfo.InvariantCulture)).ToArray())
                    .Select(c => new Point3d(c[0], c[1], c[2])))).ToList();
            // The index is -1 without the flag, which selects the curve voxelizer; otherwise the
            // next argument is the extrusion height.
            int brepAt = Array.IndexOf(args, "--brep");

            // Places and wires the components as a user does on the canvas.
            GH_Document document = new GH_Document();
            // Finds the loaded instance by Name and appends it to the end of the object list, so
            // placement order is also the order the results are printed in.
            Func<string, GH_Component> place = name =>
            {
                GH_Component component = components.First(c => c.Name == name);
                document.AddObject(component, false, document.Objects.Count());
                return component;
            };
            GH_Component voxelizer = place(brepAt < 0 ? "CurveToVoxel" : "BrepToVoxel");
            // With --brep only the first curve is used, extruded by HEIGHT with caps into a single
            // Brep.
            if (brepAt < 0)
                voxelizer.Params.Input[0].PersistentData.AddRange(curves);
            else
                voxelizer.Params.Input[0].PersistentData.Add(Extrusion.Create(curves[0], double.Parse(args[brepAt + 1], CultureInfo.InvariantCulture), true).ToBrep());
            GH_Param points = voxelizer.Params.Output[0];
            GH_Param voxelSettings = voxelizer.Params.Output[1];
            // Reordering rebinds points to the VoxReorder output, so the Abaqus and preview
            // components read reordered points while the settings still come straight from the
            // voxelizer.
            if (args.Contains("--reorder"))
            {
                GH_Component reorder = place("VoxReorder");
                reorder.Params.Input[0].AddSource(points);
                reorder.Params.Input[1].AddSource(voxelSettings);
                points = reorder.Params.Output[0];
            }
            GH_Component material = place("Material");
            GH_Component printSettings = place("PrintSettings");
            printSettings.Params.Input[0].AddSource(voxelSettings);
            printSettings.Params.Input[1].AddSource(material.Params.Output[0]);
            GH_Component abaqus = place("VoxelToAbaqus");
            abaqus.Params.Input[0].AddSource(points);
            abaqus.Params.Input[1].AddSource(printSettings.Params.Output[0]);
            GH_Component preview = place("VoxelPreview");
            preview.Params.Input[0].AddSource(points);
            preview.Params.Input[1].AddSource(voxelSettings);

            // Each NAME=VALUE is typed into the input of that name or nickname.
            foreach (string[] pair in args.Where(a => a.Contains("=")).Select(a => a.Split(new[] { '=' }, 2)))
            {
                // An argument is split at its first '=', so a=b=c sets the text b=c on every input
                // named or nicknamed a, on every placed component; the text is converted to the
                // input's type only when its component collects data.
                foreach (GH_Param input in document.Objects.OfType<GH_Component>().SelectMany(c => c.Params.Input).Where(p => p.Name == pair[0] || p.NickName == pair[0]))
                {
                    // Clearing first makes the value replace any earlier one; persistent data is
                    // read only by inputs with no wire, so wired inputs ignore it.
                    input.PersistentData.Clear();
                    input.PersistentData.Add(pair[1]);
                }
            }

            // Solves, then clicks menu items and picks list items in the order given.
            document.NewSolution();
            // Starts past PATHS and stops one short of the end, so args[i + 1] always exists;
            // options act in the order they appear.
            for (int i = 1; i < args.Length - 1; i++)
            {
                if (args[i] == "--click")
                {
                    // ToList snapshots the components, so a click handler that adds objects to the
                    // document cannot change the list being walked.
                    foreach (GH_Component component in document.Objects.OfType<GH_Component>().ToList())
                    {
                        // Each component gets a fresh menu, and the first item with exactly the
                        // given text is clicked in every component that offers it; nothing here
                        // solves again afterwards.
                        ContextMenuStrip menu = new ContextMenuStrip();
                        component.AppendMenuItems(menu);
                        menu.Items.OfType<ToolStripMenuItem>().FirstOrDefault(m => m.Text == args[i + 1])?.PerformClick();
                    }
                }
                if (args[i] == "--pick")
                {
                    // Uses the last value list in object order; an index outside the list
                    // deselects every item, and the list then yields its first item.
                    document.Objects.OfType<GH_ValueList>().Last().SelectItem(int.Parse(args[i + 1]));
                    // Solves again so the picked value reaches the components downstream.
                    document.NewSolution();
                }
            }

            // Shows each component's outputs and messages, then what its preview draws.
            foreach (GH_Component component in document.Objects.OfType<GH_Component>())
            {
                Console.WriteLine($"== {component.Name}" + (component.Message == null ? "" : $" [{component.Message}]"));
                foreach (string error in component.RuntimeMessages(GH_RuntimeMessageLevel.Error))
                    Console.WriteLine("Error: " + error);
                foreach (GH_Param output in component.Params.Output)
                {
                    // The count sums all branches; paths are printed only when there are several,
                    // and each item prints as its value's invariant-culture text.
                    Console.WriteLine($"-- {output.Name} ({output.NickName}): {output.VolatileData.DataCount} items");
                    for (int b = 0; b < output.VolatileData.Paths.Count; b++)
                    {
                        if (output.VolatileData.Paths.Count > 1)
                            Console.WriteLine(output.VolatileData.Paths[b]);
                        output.VolatileData.Branches[b].ForEach(Console.WriteLine);
                    }
                }
            }
            GH_PreviewArgs previewArgs = new GH_PreviewArgs();
            preview.DrawViewportWires(previewArgs);
            preview.DrawViewportMeshes(previewArgs);
            Console.WriteLine("== Preview: clipping box " + preview.ClippingBox);
            // Groups by Color.Name, which is the known colour's name or, for an unnamed colour,
            // its ARGB value in hex.
            foreach (IGrouping<string, KeyValuePair<Box, System.Drawing.Color>> colour in previewArgs.Display.DrawnBoxes.GroupBy(d => d.Value.Name))
                Console.WriteLine($"{colour.Count()} boxes drawn in {colour.Key}");
        }
    }
}
