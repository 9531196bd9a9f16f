using System;
using ELTADEX.DravaRel.Text.Json;


namespace ELTADEX.Optics.LightField.Lytro.Metadata
{
    /// <summary>
    ///   Reads a depth map, the "com.lytro.acceleration.depthMap" entry of the picture’s
    ///   "accelerationArray": the depth (lambda) at each place of the picture, and the
    ///   confidence of each depth.
    /// </summary>
    /// <remarks>
    ///   The content of this entry is not publicly described; the viewer reads these values of
    ///   its "vendorContent":
    ///   <code>
    ///   "vendorContent" : {
    ///      "width" : 330,                    // entries in a row of both maps
    ///      "height" : 330,                   // rows of both maps
    ///      "minLambda" : -4.5,               // the smallest depth in the depth map
    ///      "maxLambda" : 9.25,               // the largest depth in the depth map
    ///      "depthMapRef" : "sha1-…",         // 4-byte little-endian floats, row by row
    ///      "confidenceMapRef" : "sha1-…"     // 4-byte little-endian floats, row by row
    ///   }
    ///   </code>
    /// </remarks>
    public class DepthMapAcceleration
    {
        /// <summary>
        ///   The "accelerationArray" entry.
        /// </summary>
        private readonly JsonValue _json;


        #region Public properties

        /// <summary>
        ///   Gets the number of entries in a row of the depth map and of the confidence map.
        /// </summary>
        public int Width
        {
            get
            {
                return _json.GetInt32("vendorContent", "width");
            }
        }


        /// <summary>
        ///   Gets the number of rows of the depth map and of the confidence map.
        /// </summary>
        public int Height
        {
            get
            {
                return _json.GetInt32("vendorContent", "height");
            }
        }


        /// <summary>
        ///   Gets the smallest depth in the depth map.
        /// </summary>
        public double MinimumLambda
        {
            get
            {
                return _json.GetDouble("vendorContent", "minLambda");
            }
        }


        /// <summary>
        ///   Gets the largest depth in the depth map.
        /// </summary>
        public double MaximumLambda
        {
            get
            {
                return _json.GetDouble("vendorContent", "maxLambda");
            }
        }


        /// <summary>
        ///   Gets the reference of the depth map’s component.
        /// </summary>
        public string DepthMapReference
        {
            get
            {
                return _json.GetString("vendorContent", "depthMapRef");
            }
        }


        /// <summary>
        ///   Gets the reference of the confidence map’s component.
        /// </summary>
        public string ConfidenceMapReference
        {
            get
            {
                return _json.GetString("vendorContent", "confidenceMapRef");
            }
        }

        #endregion


        /// <summary>
        ///   Initializes a new <see cref="DepthMapAcceleration"/> instance.
        /// </summary>
        /// <param name="json">
        ///   The "accelerationArray" entry.
        /// </param>
        internal DepthMapAcceleration(JsonValue json)
        {
            _json = json;
        }
    }
}
