// Stub of the Windows API Code Pack's SystemProperties (Microsoft.WindowsAPICodePack.Shell.PropertySystem), which no
// package registry serves: the keys of the Windows "System.*" properties that PropertyHandler sets.
using System;

namespace Microsoft.WindowsAPICodePack.Shell.PropertySystem
{
    /// <summary>
    ///   Keys of the Windows system properties.
    /// </summary>
    public static class SystemProperties
    {
        /// <summary>
        ///   The "System" properties.
        /// </summary>
        public static class System
        {
            /// <summary>System.Rating (1 to 99).</summary>
            public static readonly PropertyKey Rating = new PropertyKey(new Guid("64440492-4C8B-11D1-8B70-080036B11A03"), 9);

            /// <summary>System.SoftwareUsed.</summary>
            public static readonly PropertyKey SoftwareUsed = new PropertyKey(new Guid("14B81DA1-0135-4D31-96D9-6CBFC9671A99"), 305);

            /// <summary>
            ///   The "System.Image" properties.
            /// </summary>
            public static class Image
            {
                /// <summary>System.Image.HorizontalSize.</summary>
                public static readonly PropertyKey HorizontalSize = new PropertyKey(new Guid("6444048F-4C8B-11D1-8B70-080036B11A03"), 3);

                /// <summary>System.Image.VerticalSize.</summary>
                public static readonly PropertyKey VerticalSize = new PropertyKey(new Guid("6444048F-4C8B-11D1-8B70-080036B11A03"), 4);

                /// <summary>System.Image.Dimensions.</summary>
                public static readonly PropertyKey Dimensions = new PropertyKey(new Guid("6444048F-4C8B-11D1-8B70-080036B11A03"), 13);
            }

            /// <summary>
            ///   The "System.Photo" properties.
            /// </summary>
            public static class Photo
            {
                /// <summary>System.Photo.CameraManufacturer.</summary>
                public static readonly PropertyKey CameraManufacturer = new PropertyKey(new Guid("14B81DA1-0135-4D31-96D9-6CBFC9671A99"), 271);

                /// <summary>System.Photo.CameraModel.</summary>
                public static readonly PropertyKey CameraModel = new PropertyKey(new Guid("14B81DA1-0135-4D31-96D9-6CBFC9671A99"), 272);

                /// <summary>System.Photo.CameraSerialNumber.</summary>
                public static readonly PropertyKey CameraSerialNumber = new PropertyKey(new Guid("14B81DA1-0135-4D31-96D9-6CBFC9671A99"), 273);
            }
        }
    }
}
