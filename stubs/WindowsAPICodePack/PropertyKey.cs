// Stub of the Windows API Code Pack's PropertyKey (Microsoft.WindowsAPICodePack.Shell.PropertySystem), which no
// package registry serves: the shell's PROPERTYKEY structure (format id, property id), laid out as Windows has it.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.WindowsAPICodePack.Shell.PropertySystem
{
    /// <summary>
    ///   A shell property key: the property's format id and its id within that format.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct PropertyKey
    {
        private Guid formatId;
        private int propertyId;

        /// <summary>
        ///   Initializes a property key.
        /// </summary>
        public PropertyKey(Guid formatId, int propertyId)
        {
            this.formatId = formatId;
            this.propertyId = propertyId;
        }

        /// <summary>
        ///   Gets the format id.
        /// </summary>
        public Guid FormatId
        {
            get { return formatId; }
        }

        /// <summary>
        ///   Gets the property id.
        /// </summary>
        public int PropertyId
        {
            get { return propertyId; }
        }

        /// <summary>
        ///   Returns the key as "{format id}, property id".
        /// </summary>
        public override string ToString()
        {
            return formatId.ToString("B") + ", " + propertyId;
        }
    }
}
