/*
 * Each icon property builds a new Icon on every read, through Load, from the embedded resource
 * VoxelPrint.Resources.<name>.ico.
 */
using System.Drawing;

namespace VoxelPrint.Properties
{
    /// <summary>
    /// The icons of the components, read from the .ico files embedded in the assembly.
    /// </summary>
    internal static class Resources
    {
        internal static Icon materialProp => Load("materialProp");

        internal static Icon printSettings => Load("printSettings");

        internal static Icon BrepToVoxel => Load("BrepToVoxel");

        internal static Icon curvetovoxel => Load("curvetovoxel");

        internal static Icon voxreorder => Load("voxreorder");

        internal static Icon Voxpreview => Load("Voxpreview");

        internal static Icon VoxelToInput => Load("VoxelToInput");

        private static Icon Load(string name)
        {
            // The resource name is matched exactly, including case, so each property's argument
            // must spell its embedded .ico name as it stands.
            return new Icon(typeof(Resources).Assembly.GetManifestResourceStream("VoxelPrint.Resources." + name + ".ico"));
        }
    }
}
