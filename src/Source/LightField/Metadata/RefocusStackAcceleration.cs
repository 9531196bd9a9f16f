using System;
using ELTADEX.DravaRel.Text.Json;


namespace ELTADEX.Optics.LightField.Lytro.Metadata
{
    /// <summary>
    ///   Reads and changes a refocus stack, the "com.lytro.acceleration.refocusStack" entry of
    ///   the picture’s "accelerationArray": images focused at several depths (lambda), and a
    ///   lookup table of the depth at each place of the picture.
    /// </summary>
    public class RefocusStackAcceleration : StackAcceleration<RefocusStackAcceleration.Image, RefocusStackAcceleration.BlockImage>
    {
        #region Public properties

        /// <summary>
        ///   Gets or sets the depth (lambda) at which the picture is shown first.
        /// </summary>
        public double DefaultLambda
        {
            get
            {
                return _json.GetDouble("vendorContent", "defaultLambda");
            }
            set
            {
                if (_json["vendorContent"] == null)
                {
                    _json["vendorContent"] = JsonValue.CreateObject();
                }
                _json["vendorContent"]["defaultLambda"] = JsonValue.FromNumber(value);
            }
        }


        /// <summary>
        ///   Gets the depth lookup table of the stack, the "depthLut", or <c>null</c> when it has none.
        /// </summary>
        public DepthLookupTable LookupTable
        {
            get
            {
                JsonValue table = _json.Select("vendorContent", "depthLut");
                return table != null && table.Type == JsonTokenType.BeginObject ? new DepthLookupTable(table) : null;
            }
        }

        #endregion


        /// <summary>
        ///   Initializes a new <see cref="RefocusStackAcceleration"/> instance.
        /// </summary>
        /// <param name="json">
        ///   The "accelerationArray" entry.
        /// </param>
        internal RefocusStackAcceleration(JsonValue json)
            : base(json, item => new Image(item), item => new BlockImage(item))
        {
        }


        /// <summary>
        ///   A single image of a refocus stack, a JPEG component.
        /// </summary>
        public class Image : BlockImage
        {
            /// <summary>
            ///   Gets the reference of the image’s component.
            /// </summary>
            public string Reference
            {
                get
                {
                    return _json.GetString("imageRef");
                }
            }


            /// <summary>
            ///   Gets the width of the image in pixels.
            /// </summary>
            public int Width
            {
                get
                {
                    return _json.GetInt32("width");
                }
            }


            /// <summary>
            ///   Gets the height of the image in pixels.
            /// </summary>
            public int Height
            {
                get
                {
                    return _json.GetInt32("height");
                }
            }


            /// <summary>
            ///   Initializes a new <see cref="Image"/> instance.
            /// </summary>
            /// <param name="json">
            ///   The "imageArray" item.
            /// </param>
            internal Image(JsonValue json)
                : base(json)
            {
            }
        }


        /// <summary>
        ///   The metadata of an image in a block of images.
        /// </summary>
        public class BlockImage
        {
            /// <summary>
            ///   The "metadataArray" item, or the "imageArray" item of an <see cref="Image"/>.
            /// </summary>
            private protected readonly JsonValue _json;


            /// <summary>
            ///   Gets the depth at which the image is focused.
            /// </summary>
            public double Lambda
            {
                get
                {
                    return _json.GetDouble("lambda");
                }
            }


            /// <summary>
            ///   Initializes a new <see cref="BlockImage"/> instance.
            /// </summary>
            /// <param name="json">
            ///   The "metadataArray" item.
            /// </param>
            internal BlockImage(JsonValue json)
            {
                _json = json;
            }
        }


        /// <summary>
        ///   The depth lookup table of a refocus stack: the depth (lambda) at each place of the
        ///   picture, in a grid of <see cref="Width"/> × <see cref="Height"/> entries.
        /// </summary>
        public class DepthLookupTable
        {
            /// <summary>
            ///   The "depthLut" object.
            /// </summary>
            private readonly JsonValue _json;


            /// <summary>
            ///   Gets the reference of the table’s component.
            /// </summary>
            public string Reference
            {
                get
                {
                    return _json.GetString("imageRef");
                }
            }


            /// <summary>
            ///   Gets the number of entries in a row.
            /// </summary>
            public int Width
            {
                get
                {
                    return _json.GetInt32("width");
                }
            }


            /// <summary>
            ///   Gets the number of rows.
            /// </summary>
            public int Height
            {
                get
                {
                    return _json.GetInt32("height");
                }
            }


            /// <summary>
            ///   Gets how the entries are stored.
            /// </summary>
            public RefocusStackLookupTableRepresentation Representation
            {
                get
                {
                    return _json.GetString("representation") == "raw" ?
                        RefocusStackLookupTableRepresentation.SingleFloatPerPixel : RefocusStackLookupTableRepresentation.Unknown;
                }
            }


            /// <summary>
            ///   Initializes a new <see cref="DepthLookupTable"/> instance.
            /// </summary>
            /// <param name="json">
            ///   The "depthLut" object.
            /// </param>
            internal DepthLookupTable(JsonValue json)
            {
                _json = json;
            }
        }
    }
}
