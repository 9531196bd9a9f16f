using System;


namespace ELTADEX.Optics.LightField.Lytro.Metadata
{
    /// <summary>
    ///   Specifies how the entries of a refocus stack’s depth lookup table are stored.
    /// </summary>
    public enum RefocusStackLookupTableRepresentation
    {
        /// <summary>
        ///   A representation that the viewer does not know.
        /// </summary>
        Unknown,

        /// <summary>
        ///   One 4-byte little-endian floating point value per entry, row by row ("raw").
        /// </summary>
        SingleFloatPerPixel
    }
}
