// Stand-in for Grasshopper, Rhino's visual editor, which can't be had here: a plain replacement
// for the members that VoxelPrint calls, plus what a host needs to place, wire and solve its
// components and read their results. Written from those callers; it is not Grasshopper.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Display;
using Rhino.Geometry;

namespace Grasshopper
{
    /// <summary>
    /// Settings of the editor.
    /// </summary>
    public static class CentralSettings
    {
        /// <summary>Whether mesh edges are previewed; true by default.</summary>
        public static bool PreviewMeshEdges { get; set; } = true;
    }
}

namespace Grasshopper.Kernel
{
    /// <summary>How a parameter hands its data to a component.</summary>
    public enum GH_ParamAccess
    {
        /// <summary>One item.</summary>
        item,
        /// <summary>All items as one list.</summary>
        list,
        /// <summary>The whole tree.</summary>
        tree
    }

    /// <summary>Where a component shows on its panel.</summary>
    public enum GH_Exposure
    {
        /// <summary>First section.</summary>
        primary,
        /// <summary>Only in the overflow of the panel.</summary>
        obscure
    }

    /// <summary>Level of a message on a component.</summary>
    public enum GH_RuntimeMessageLevel
    {
        /// <summary>The component failed.</summary>
        Error
    }

    /// <summary>How hard a conversion may try.</summary>
    public enum GH_Conversion
    {
        /// <summary>Only direct conversions.</summary>
        Primary
    }

    /// <summary>
    /// Describes a plug-in assembly.
    /// </summary>
    public abstract class GH_AssemblyInfo
    {
        /// <summary>Name of the plug-in.</summary>
        public abstract string Name { get; }

        /// <summary>Icon of the plug-in.</summary>
        public abstract Bitmap Icon { get; }

        /// <summary>What the plug-in does.</summary>
        public abstract string Description { get; }

        /// <summary>Id of the plug-in.</summary>
        public abstract Guid Id { get; }

        /// <summary>Author.</summary>
        public abstract string AuthorName { get; }

        /// <summary>How to reach the author.</summary>
        public abstract string AuthorContact { get; }
    }

    /// <summary>
    /// Where an object sits on the canvas, and whether it is selected.
    /// </summary>
    public class GH_Attributes
    {
        /// <summary>Location on the canvas.</summary>
        public PointF Pivot { get; set; }

        /// <summary>Whether the object is selected.</summary>
        public bool Selected { get; set; }
    }

    /// <summary>
    /// An object that can be placed in a document.
    /// </summary>
    public interface IGH_DocumentObject
    {
        /// <summary>Name.</summary>
        string Name { get; }

        /// <summary>Short name.</summary>
        string NickName { get; }

        /// <summary>Id of this instance in its document.</summary>
        Guid InstanceGuid { get; }

        /// <summary>Place on the canvas.</summary>
        GH_Attributes Attributes { get; }
    }

    /// <summary>
    /// Base of components and parameters.
    /// </summary>
    public abstract class GH_DocumentObject : IGH_DocumentObject
    {
        internal GH_Document document;

        /// <summary>Creates an object with its names and its place on the tabs.</summary>
        protected GH_DocumentObject(string name, string nickname, string description, string category, string subCategory)
        {
            Name = name;
            NickName = nickname;
            Category = category;
            SubCategory = subCategory;
        }

        /// <inheritdoc/>
        public string Name { get; }

        /// <inheritdoc/>
        public string NickName { get; }

        /// <summary>Tab.</summary>
        public string Category { get; }

        /// <summary>Panel.</summary>
        public string SubCategory { get; }

        /// <inheritdoc/>
        public Guid InstanceGuid { get; internal set; } = Guid.NewGuid();

        /// <inheritdoc/>
        public GH_Attributes Attributes { get; } = new GH_Attributes();

        /// <summary>The document the object is placed in, or null.</summary>
        public GH_Document OnPingDocument()
        {
            return document;
        }

        /// <summary>Drops the object's data; with recompute, solves its document again.</summary>
        public void ExpireSolution(bool recompute)
        {
            ClearData();
            if (recompute)
                document?.NewSolution();
        }

        internal abstract void ClearData();

        /// <summary>Adds a menu item whose click runs the handler.</summary>
        public static ToolStripMenuItem Menu_AppendItem(ToolStripDropDown menu, string text, EventHandler click)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text, null, click);
            menu.Items.Add(item);
            return item;
        }
    }

    /// <summary>
    /// An input or output of a component, or a parameter of its own on the canvas.
    /// </summary>
    public class GH_Param : GH_DocumentObject
    {
        private readonly Type gooType;

        internal GH_Param(string name, string nickname, string description, Type gooType)
            : base(name, nickname, description, "Params", "Input")
        {
            this.gooType = gooType;
        }

        /// <summary>Whether the component may solve without data here.</summary>
        public bool Optional { get; set; }

        /// <summary>Whether the preview of this parameter is off.</summary>
        public bool Hidden { get; set; }

        /// <summary>The component that owns this parameter, or null.</summary>
        public GH_Component Owner { get; internal set; }

        /// <summary>What a user typed or referenced: used when nothing is wired in.</summary>
        public List<object> PersistentData { get; } = new List<object>();

        /// <summary>The parameters wired into this one.</summary>
        public List<GH_Param> Sources { get; } = new List<GH_Param>();

        /// <summary>The data of the current solution.</summary>
        public GH_Structure<IGH_Goo> VolatileData { get; internal set; } = new GH_Structure<IGH_Goo>();

        internal object DefaultValue { get; set; }

        /// <summary>Wires an output, or a parameter of its own, into this parameter.</summary>
        public void AddSource(GH_Param source)
        {
            Sources.Add(source);
        }

        /// <summary>
        /// Takes the sources' data, else the persistent data, else the default, each item
        /// converted to this parameter's type.
        /// </summary>
        internal virtual void CollectData()
        {
            ClearData();
            foreach (GH_Param source in Sources)
            {
                for (int i = 0; i < source.VolatileData.Paths.Count; i++)
                    VolatileData.AppendRange(source.VolatileData.Branches[i].Select(ToGoo), source.VolatileData.Paths[i]);
            }
            if (Sources.Count == 0)
            {
                IEnumerable<object> values = PersistentData.Count > 0 ? PersistentData : new[] { DefaultValue }.Where(v => v != null);
                VolatileData.AppendRange(values.Select(ToGoo), new GH_Path(0));
            }
        }

        internal override void ClearData()
        {
            VolatileData = new GH_Structure<IGH_Goo>();
        }

        /// <summary>Converts a goo or a plain value into this parameter's goo type.</summary>
        internal IGH_Goo ToGoo(object data)
        {
            object value = data is IGH_Goo goo ? goo.ScriptVariable() : data;
            Type valueType = gooType.BaseType.GetGenericArguments()[0];
            if (!valueType.IsInstanceOfType(value))
            {
                value = valueType == typeof(string)
                    ? Convert.ToString(value, CultureInfo.InvariantCulture)
                    : Convert.ChangeType(value, valueType, CultureInfo.InvariantCulture);
            }
            return (IGH_Goo)Activator.CreateInstance(gooType, value);
        }
    }

    /// <summary>
    /// The inputs and outputs of a component.
    /// </summary>
    public class GH_ComponentParamServer
    {
        /// <summary>Inputs.</summary>
        public List<GH_Param> Input { get; } = new List<GH_Param>();

        /// <summary>Outputs.</summary>
        public List<GH_Param> Output { get; } = new List<GH_Param>();
    }

    /// <summary>
    /// Gets a component's input data and sets its output data during a solution.
    /// </summary>
    public interface IGH_DataAccess
    {
        /// <summary>The first item of an input; false when there is none.</summary>
        bool GetData<T>(int index, ref T destination);

        /// <summary>All items of an input, branch after branch; false when there are none.</summary>
        bool GetDataList<T>(int index, List<T> list);

        /// <summary>The tree of an input.</summary>
        bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : class, IGH_Goo;

        /// <summary>Sets an output to a list; null sets nothing.</summary>
        bool SetDataList(int paramIndex, IEnumerable data);

        /// <summary>Sets an output to a tree.</summary>
        bool SetDataTree(int paramIndex, IGH_Structure tree);
    }

    /// <summary>
    /// A component: inputs, outputs and the work that turns one into the other.
    /// </summary>
    public abstract class GH_Component : GH_DocumentObject
    {
        private readonly List<KeyValuePair<GH_RuntimeMessageLevel, string>> messages = new List<KeyValuePair<GH_RuntimeMessageLevel, string>>();

        /// <summary>Creates a component and registers its parameters.</summary>
        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory)
        {
            RegisterInputParams(new GH_InputParamManager(this, Params.Input));
            RegisterOutputParams(new GH_OutputParamManager(this, Params.Output));
        }

        /// <summary>Inputs and outputs.</summary>
        public GH_ComponentParamServer Params { get; } = new GH_ComponentParamServer();

        /// <summary>Text shown under the component.</summary>
        public string Message { get; set; }

        /// <summary>Id of the component type.</summary>
        public abstract Guid ComponentGuid { get; }

        /// <summary>Where the component shows on its panel.</summary>
        public virtual GH_Exposure Exposure => GH_Exposure.primary;

        /// <summary>The 24 by 24 icon.</summary>
        public Bitmap Icon_24x24 => Icon;

        /// <summary>The box that holds the preview.</summary>
        public virtual BoundingBox ClippingBox => BoundingBox.Empty;

        /// <summary>The icon.</summary>
        protected virtual Bitmap Icon => null;

        /// <summary>Adds a message to the component.</summary>
        public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text)
        {
            messages.Add(new KeyValuePair<GH_RuntimeMessageLevel, string>(level, text));
        }

        /// <summary>The messages of one level from the last solution.</summary>
        public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level)
        {
            return messages.Where(m => m.Key == level).Select(m => m.Value).ToList();
        }

        /// <summary>Draws the preview's wires.</summary>
        public virtual void DrawViewportWires(IGH_PreviewArgs args)
        {
        }

        /// <summary>Draws the preview's shaded meshes.</summary>
        public virtual void DrawViewportMeshes(IGH_PreviewArgs args)
        {
        }

        /// <summary>Fills a right-click menu for the host.</summary>
        public void AppendMenuItems(ToolStripDropDown menu)
        {
            AppendAdditionalComponentMenuItems(menu);
        }

        /// <summary>Adds the component's own items to its right-click menu.</summary>
        protected virtual void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
        {
        }

        /// <summary>Registers the inputs.</summary>
        protected abstract void RegisterInputParams(GH_InputParamManager pManager);

        /// <summary>Registers the outputs.</summary>
        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);

        /// <summary>Does the component's work once per solution.</summary>
        protected abstract void SolveInstance(IGH_DataAccess DA);

        /// <summary>Collects the inputs and solves once; an exception becomes an Error message.</summary>
        internal void Solve()
        {
            messages.Clear();
            try
            {
                ClearData();
                Params.Input.ForEach(p => p.CollectData());
                SolveInstance(new DataAccess(this));
            }
            catch (Exception e)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Solution exception: " + e.Message);
            }
        }

        internal override void ClearData()
        {
            Params.Input.Concat(Params.Output).ToList().ForEach(p => p.ClearData());
        }

        /// <summary>
        /// Adds parameters to a component.
        /// </summary>
        public abstract class GH_ParamManager
        {
            private readonly GH_Component owner;
            private readonly List<GH_Param> parameters;

            internal GH_ParamManager(GH_Component owner, List<GH_Param> parameters)
            {
                this.owner = owner;
                this.parameters = parameters;
            }

            /// <summary>The parameter at index.</summary>
            public GH_Param this[int index] => parameters[index];

            /// <summary>Adds a point parameter.</summary>
            public int AddPointParameter(string name, string nickname, string description, GH_ParamAccess access)
            {
                return Add(typeof(GH_Point), name, nickname, description, access, null);
            }

            /// <summary>Adds a text parameter.</summary>
            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access)
            {
                return Add(typeof(GH_String), name, nickname, description, access, null);
            }

            internal int Add(Type gooType, string name, string nickname, string description, GH_ParamAccess access, object defaultValue)
            {
                parameters.Add(new GH_Param(name, nickname, description, gooType) { Owner = owner, DefaultValue = defaultValue });
                return parameters.Count - 1;
            }
        }

        /// <summary>
        /// Adds inputs to a component.
        /// </summary>
        public class GH_InputParamManager : GH_ParamManager
        {
            internal GH_InputParamManager(GH_Component owner, List<GH_Param> parameters) : base(owner, parameters)
            {
            }

            /// <summary>Adds a text input with a default.</summary>
            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access, string defaultValue)
            {
                return Add(typeof(GH_String), name, nickname, description, access, defaultValue);
            }

            /// <summary>Adds an integer input.</summary>
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access)
            {
                return Add(typeof(GH_Integer), name, nickname, description, access, null);
            }

            /// <summary>Adds an integer input with a default.</summary>
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access, int defaultValue)
            {
                return Add(typeof(GH_Integer), name, nickname, description, access, defaultValue);
            }

            /// <summary>Adds a boolean input with a default.</summary>
            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access, bool defaultValue)
            {
                return Add(typeof(GH_Boolean), name, nickname, description, access, defaultValue);
            }

            /// <summary>Adds a curve input.</summary>
            public int AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access)
            {
                return Add(typeof(GH_Curve), name, nickname, description, access, null);
            }

            /// <summary>Adds a Brep input.</summary>
            public int AddBrepParameter(string name, string nickname, string description, GH_ParamAccess access)
            {
                return Add(typeof(GH_Brep), name, nickname, description, access, null);
            }
        }

        /// <summary>
        /// Adds outputs to a component.
        /// </summary>
        public class GH_OutputParamManager : GH_ParamManager
        {
            internal GH_OutputParamManager(GH_Component owner, List<GH_Param> parameters) : base(owner, parameters)
            {
            }

            /// <summary>Turns off the preview of an output.</summary>
            public void HideParameter(int index)
            {
                this[index].Hidden = true;
            }
        }

        private class DataAccess : IGH_DataAccess
        {
            private readonly GH_Component owner;

            internal DataAccess(GH_Component owner)
            {
                this.owner = owner;
            }

            public bool GetData<T>(int index, ref T destination)
            {
                foreach (IGH_Goo goo in owner.Params.Input[index].VolatileData)
                {
                    if (!Cast(goo, out T value))
                        return false;
                    destination = value;
                    return true;
                }
                return false;
            }

            public bool GetDataList<T>(int index, List<T> list)
            {
                foreach (IGH_Goo goo in owner.Params.Input[index].VolatileData)
                {
                    if (Cast(goo, out T value))
                        list.Add(value);
                }
                return owner.Params.Input[index].VolatileData.DataCount > 0;
            }

            public bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : class, IGH_Goo
            {
                GH_Structure<IGH_Goo> data = owner.Params.Input[index].VolatileData;
                tree = new GH_Structure<T>();
                for (int i = 0; i < data.Paths.Count; i++)
                    tree.AppendRange(data.Branches[i].OfType<T>(), data.Paths[i]);
                return true;
            }

            public bool SetDataList(int paramIndex, IEnumerable data)
            {
                if (data == null)
                    return false;
                GH_Param output = owner.Params.Output[paramIndex];
                output.VolatileData.AppendRange(data.Cast<object>().Select(output.ToGoo), new GH_Path(0));
                return true;
            }

            public bool SetDataTree(int paramIndex, IGH_Structure tree)
            {
                GH_Param output = owner.Params.Output[paramIndex];
                for (int i = 0; i < tree.Paths.Count; i++)
                    output.VolatileData.AppendRange(tree.BranchData(i).Select(output.ToGoo), tree.Paths[i]);
                return true;
            }

            private static bool Cast<T>(IGH_Goo goo, out T value)
            {
                object data = goo is T ? goo : goo.ScriptVariable();
                value = data is T typed ? typed : default(T);
                return data is T;
            }
        }
    }

    /// <summary>
    /// Records what can be undone.
    /// </summary>
    public class GH_UndoUtil
    {
        /// <summary>Each recorded event: its name and the objects it added.</summary>
        public List<KeyValuePair<string, List<IGH_DocumentObject>>> Events { get; } = new List<KeyValuePair<string, List<IGH_DocumentObject>>>();

        /// <summary>Records the adding of objects.</summary>
        public void RecordAddObjectEvent(string name, IEnumerable<IGH_DocumentObject> objects)
        {
            Events.Add(new KeyValuePair<string, List<IGH_DocumentObject>>(name, objects.ToList()));
        }
    }

    /// <summary>
    /// A canvas of objects, solved each after its sources.
    /// </summary>
    public class GH_Document
    {
        private readonly List<GH_DocumentObject> objects = new List<GH_DocumentObject>();

        /// <summary>The objects placed in the document.</summary>
        public IEnumerable<IGH_DocumentObject> Objects => objects;

        /// <summary>The undo record.</summary>
        public GH_UndoUtil UndoUtil { get; } = new GH_UndoUtil();

        /// <summary>Places an object at index in the object list (clamped).</summary>
        public bool AddObject(GH_DocumentObject obj, bool update, int index)
        {
            objects.Insert(Math.Max(0, Math.Min(index, objects.Count)), obj);
            obj.document = this;
            return true;
        }

        /// <summary>Selects every object.</summary>
        public void SelectAll()
        {
            objects.ForEach(o => o.Attributes.Selected = true);
        }

        /// <summary>Deselects every object.</summary>
        public void DeselectAll()
        {
            objects.ForEach(o => o.Attributes.Selected = false);
        }

        /// <summary>Drops the data of every object.</summary>
        public void ExpireSolution()
        {
            objects.ForEach(o => o.ClearData());
        }

        /// <summary>Gives every object a new instance id.</summary>
        public void MutateAllIds()
        {
            objects.ForEach(o => o.InstanceGuid = Guid.NewGuid());
        }

        /// <summary>Moves the other document's objects into this one.</summary>
        public void MergeDocument(GH_Document other)
        {
            other.objects.ForEach(o => AddObject(o, false, objects.Count));
            other.objects.Clear();
        }

        /// <summary>Solves the document again; here at once.</summary>
        public void ScheduleSolution(int delay)
        {
            NewSolution();
        }

        /// <summary>Solves each component once, after the sources of its inputs.</summary>
        public void NewSolution()
        {
            List<GH_Component> solved = new List<GH_Component>();
            objects.OfType<GH_Component>().ToList().ForEach(c => Solve(c, solved));
        }

        private static void Solve(GH_Component component, List<GH_Component> solved)
        {
            if (solved.Contains(component))
                return;
            solved.Add(component);
            foreach (GH_Param source in component.Params.Input.SelectMany(p => p.Sources))
            {
                if (source.Owner != null)
                    Solve(source.Owner, solved);
                else
                    source.CollectData();
            }
            component.Solve();
        }
    }

    /// <summary>
    /// Reads and writes documents; here only holds one.
    /// </summary>
    public class GH_DocumentIO
    {
        /// <summary>The document.</summary>
        public GH_Document Document { get; set; }
    }

    /// <summary>
    /// What a preview is drawn with.
    /// </summary>
    public interface IGH_PreviewArgs
    {
        /// <summary>Viewport.</summary>
        RhinoViewport Viewport { get; }

        /// <summary>Pipeline that is drawn into.</summary>
        DisplayPipeline Display { get; }

        /// <summary>Default curve thickness.</summary>
        int DefaultCurveThickness { get; }

        /// <summary>Meshing settings.</summary>
        MeshingParameters MeshingParameters { get; }
    }

    /// <summary>
    /// The host's preview arguments: one viewport drawing into one pipeline.
    /// </summary>
    public class GH_PreviewArgs : IGH_PreviewArgs
    {
        /// <inheritdoc/>
        public RhinoViewport Viewport { get; } = new RhinoViewport();

        /// <inheritdoc/>
        public DisplayPipeline Display { get; } = new DisplayPipeline();

        /// <inheritdoc/>
        public int DefaultCurveThickness => 1;

        /// <inheritdoc/>
        public MeshingParameters MeshingParameters { get; } = new MeshingParameters();
    }

    /// <summary>
    /// What wires are drawn with.
    /// </summary>
    public class GH_PreviewWireArgs
    {
        /// <summary>Creates the arguments.</summary>
        public GH_PreviewWireArgs(RhinoViewport viewport, DisplayPipeline pipeline, Color color, int thickness)
        {
            Pipeline = pipeline;
            Color = color;
            Thickness = thickness;
        }

        /// <summary>Pipeline that is drawn into.</summary>
        public DisplayPipeline Pipeline { get; }

        /// <summary>Wire colour.</summary>
        public Color Color { get; }

        /// <summary>Wire thickness.</summary>
        public int Thickness { get; }
    }

    /// <summary>
    /// What shaded meshes are drawn with.
    /// </summary>
    public class GH_PreviewMeshArgs
    {
        /// <summary>Creates the arguments.</summary>
        public GH_PreviewMeshArgs(RhinoViewport viewport, DisplayPipeline pipeline, DisplayMaterial material, MeshingParameters meshingParameters)
        {
            Pipeline = pipeline;
            Material = material;
        }

        /// <summary>Pipeline that is drawn into.</summary>
        public DisplayPipeline Pipeline { get; }

        /// <summary>Material.</summary>
        public DisplayMaterial Material { get; }
    }

    /// <summary>
    /// Conversions between plain values and goo.
    /// </summary>
    public static class GH_Convert
    {
        /// <summary>Wraps a box in its goo; null for anything else.</summary>
        public static IGH_GeometricGoo ToGeometricGoo(object data)
        {
            return data is Box box ? new GH_Box(box) : null;
        }

        /// <summary>Reads a point from a point or its goo.</summary>
        public static bool ToPoint3d(object data, ref Point3d target, GH_Conversion conversion_level)
        {
            object value = data is GH_Point goo ? goo.Value : data;
            if (value is Point3d point)
                target = point;
            return value is Point3d;
        }
    }
}

namespace Grasshopper.Kernel.Types
{
    /// <summary>
    /// A value as Grasshopper's parameters carry it.
    /// </summary>
    public interface IGH_Goo
    {
        /// <summary>The plain value.</summary>
        object ScriptVariable();
    }

    /// <summary>
    /// Goo that holds geometry.
    /// </summary>
    public interface IGH_GeometricGoo : IGH_Goo
    {
    }

    /// <summary>
    /// Something that draws itself in the viewport.
    /// </summary>
    public interface IGH_PreviewData
    {
        /// <summary>Draws the wires.</summary>
        void DrawViewportWires(GH_PreviewWireArgs args);

        /// <summary>Draws the shaded meshes.</summary>
        void DrawViewportMeshes(GH_PreviewMeshArgs args);
    }

    /// <summary>
    /// Goo around a plain value of type T.
    /// </summary>
    public abstract class GH_Goo<T> : IGH_Goo
    {
        /// <summary>Wraps a value.</summary>
        protected GH_Goo(T value)
        {
            Value = value;
        }

        /// <summary>The plain value.</summary>
        public T Value { get; set; }

        /// <inheritdoc/>
        public object ScriptVariable()
        {
            return Value;
        }

        /// <summary>The value as text.</summary>
        public override string ToString()
        {
            return Convert.ToString(Value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Text goo.</summary>
    public class GH_String : GH_Goo<string>
    {
        /// <summary>Wraps a text.</summary>
        public GH_String(string value) : base(value)
        {
        }
    }

    /// <summary>Integer goo.</summary>
    public class GH_Integer : GH_Goo<int>
    {
        /// <summary>Wraps an integer.</summary>
        public GH_Integer(int value) : base(value)
        {
        }
    }

    /// <summary>Boolean goo.</summary>
    public class GH_Boolean : GH_Goo<bool>
    {
        /// <summary>Wraps a boolean.</summary>
        public GH_Boolean(bool value) : base(value)
        {
        }
    }

    /// <summary>Point goo.</summary>
    public class GH_Point : GH_Goo<Point3d>, IGH_GeometricGoo
    {
        /// <summary>Wraps a point.</summary>
        public GH_Point(Point3d value) : base(value)
        {
        }
    }

    /// <summary>Curve goo.</summary>
    public class GH_Curve : GH_Goo<Curve>, IGH_GeometricGoo
    {
        /// <summary>Wraps a curve.</summary>
        public GH_Curve(Curve value) : base(value)
        {
        }
    }

    /// <summary>Brep goo.</summary>
    public class GH_Brep : GH_Goo<Brep>, IGH_GeometricGoo
    {
        /// <summary>Wraps a Brep.</summary>
        public GH_Brep(Brep value) : base(value)
        {
        }
    }

    /// <summary>Mesh goo; no meshes are made here.</summary>
    public class GH_Mesh
    {
    }

    /// <summary>Box goo, which draws its box into the preview.</summary>
    public class GH_Box : GH_Goo<Box>, IGH_GeometricGoo, IGH_PreviewData
    {
        /// <summary>Wraps a box.</summary>
        public GH_Box(Box value) : base(value)
        {
        }

        /// <inheritdoc/>
        public void DrawViewportWires(GH_PreviewWireArgs args)
        {
            args.Pipeline.DrawBox(Value, args.Color, args.Thickness);
        }

        /// <inheritdoc/>
        public void DrawViewportMeshes(GH_PreviewMeshArgs args)
        {
            args.Pipeline.DrawBoxShaded(Value, args.Material);
        }
    }
}

namespace Grasshopper.Kernel.Data
{
    /// <summary>
    /// The address of a branch in a tree, such as {0;1}.
    /// </summary>
    public class GH_Path
    {
        /// <summary>Creates a path from its indices.</summary>
        public GH_Path(params int[] indices)
        {
            Indices = indices;
        }

        /// <summary>The indices.</summary>
        public int[] Indices { get; }

        /// <summary>The path as {a;b}.</summary>
        public override string ToString()
        {
            return "{" + string.Join(";", Indices) + "}";
        }

        /// <summary>Paths with the same indices are equal.</summary>
        public override bool Equals(object obj)
        {
            return obj is GH_Path other && other.ToString() == ToString();
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }
    }

    /// <summary>
    /// A tree read without knowing its item type.
    /// </summary>
    public interface IGH_Structure
    {
        /// <summary>The path of each branch.</summary>
        List<GH_Path> Paths { get; }

        /// <summary>The items of the branch at index.</summary>
        IEnumerable<IGH_Goo> BranchData(int index);
    }

    /// <summary>
    /// A tree: branches of items, each under a path.
    /// </summary>
    public class GH_Structure<T> : IGH_Structure, IEnumerable<T> where T : class, IGH_Goo
    {
        /// <inheritdoc/>
        public List<GH_Path> Paths { get; } = new List<GH_Path>();

        /// <summary>The branches, in the order of Paths.</summary>
        public List<List<T>> Branches { get; } = new List<List<T>>();

        /// <summary>How many items the tree holds.</summary>
        public int DataCount => Branches.Sum(b => b.Count);

        /// <summary>Adds items to the branch at path, making it where needed.</summary>
        public void AppendRange(IEnumerable<T> data, GH_Path path)
        {
            int index = Paths.IndexOf(path);
            if (index < 0)
            {
                Paths.Add(path);
                Branches.Add(new List<T>());
                index = Paths.Count - 1;
            }
            Branches[index].AddRange(data);
        }

        /// <summary>All items, branch after branch, as one list.</summary>
        public List<T> FlattenData()
        {
            return Branches.SelectMany(b => b).ToList();
        }

        /// <inheritdoc/>
        public IEnumerable<IGH_Goo> BranchData(int index)
        {
            return Branches[index];
        }

        /// <summary>All items, branch after branch.</summary>
        public IEnumerator<T> GetEnumerator()
        {
            return FlattenData().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace Grasshopper.Kernel.Special
{
    /// <summary>
    /// An item of a value list: a name shown and an expression that gives its value.
    /// </summary>
    public class GH_ValueListItem
    {
        /// <summary>Creates an item.</summary>
        public GH_ValueListItem(string name, string expression)
        {
            Name = name;
            Expression = expression;
        }

        /// <summary>Name shown in the list.</summary>
        public string Name { get; }

        /// <summary>Expression that gives the value.</summary>
        public string Expression { get; }

        /// <summary>Whether the item is selected.</summary>
        public bool Selected { get; set; }
    }

    /// <summary>
    /// A parameter on the canvas whose data is the selected item's value.
    /// </summary>
    public class GH_ValueList : GH_Param
    {
        /// <summary>Creates an empty list.</summary>
        public GH_ValueList() : base("Value List", "List", "Provides a list of preset values to choose from", typeof(GH_String))
        {
        }

        /// <summary>The items.</summary>
        public List<GH_ValueListItem> ListItems { get; } = new List<GH_ValueListItem>();

        /// <summary>The selected item: the first unless another is selected.</summary>
        public GH_ValueListItem FirstSelectedItem => ListItems.FirstOrDefault(i => i.Selected) ?? ListItems.FirstOrDefault();

        /// <summary>Selects the item at index alone.</summary>
        public void SelectItem(int index)
        {
            for (int i = 0; i < ListItems.Count; i++)
                ListItems[i].Selected = i == index;
        }

        /// <summary>
        /// The selected item's expression evaluated: a quoted expression gives its text without the
        /// quotes.
        /// </summary>
        internal override void CollectData()
        {
            ClearData();
            if (FirstSelectedItem == null)
                return;
            string expression = FirstSelectedItem.Expression.Trim();
            object value = expression.Length > 1 && expression.StartsWith("\"") && expression.EndsWith("\"")
                ? expression.Substring(1, expression.Length - 2)
                : new DataTable().Compute(expression, null);
            VolatileData.AppendRange(new[] { ToGoo(value) }, new GH_Path(0));
        }
    }
}
