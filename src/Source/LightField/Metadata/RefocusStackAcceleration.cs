using System;
using System.Collections;
using System.Collections.Generic;
using ELTADEX.DravaRel.Text.Json;


namespace ELTADEX.Optics.LightField.Lytro.Metadata
{
    /// <summary>
    ///   Reads and changes a refocus stack, the "com.lytro.acceleration.refocusStack" entry of
    ///   the picture’s "accelerationArray": images focused at several depths (lambda), and a
    ///   lookup table of the depth at each place of the picture.
    /// </summary>
    public class RefocusStackAcceleration
    {
        /// <summary>
        ///   The "accelerationArray" entry.
        /// </summary>
        private readonly JsonValue _json;


        #region Public properties

        /// <summary>
        ///   Gets the name of the software that made the stack.
        /// </summary>
        public string Generator
        {
            get
            {
                return _json.GetString("generator");
            }
        }


        /// <summary>
        ///   Gets the width in pixels at which the stack is shown.
        /// </summary>
        public int DisplayWidth
        {
            get
            {
                return _json.GetInt32("vendorContent", "displayParameters", "displayDimensions", "value", "width");
            }
        }


        /// <summary>
        ///   Gets the height in pixels at which the stack is shown.
        /// </summary>
        public int DisplayHeight
        {
            get
            {
                return _json.GetInt32("vendorContent", "displayParameters", "displayDimensions", "value", "height");
            }
        }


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
        ///   Gets whether the stack is made of single images, the "imageArray".
        /// </summary>
        public bool HasImages
        {
            get
            {
                return Images != null;
            }
        }


        /// <summary>
        ///   Gets the single images of the stack, or <c>null</c> when it has none.
        /// </summary>
        public ImageCollection Images
        {
            get
            {
                JsonValue images = _json.Select("vendorContent", "imageArray");
                return images != null && images.Type == JsonTokenType.BeginArray ? new ImageCollection(images) : null;
            }
        }


        /// <summary>
        ///   Gets whether the stack is made of a block of images, the "blockOfImages".
        /// </summary>
        public bool HasBlockImages
        {
            get
            {
                return BlockImages != null;
            }
        }


        /// <summary>
        ///   Gets the block of images of the stack, or <c>null</c> when it has none.
        /// </summary>
        public BlockImageCollection BlockImages
        {
            get
            {
                JsonValue block = _json.Select("vendorContent", "blockOfImages");
                return block != null && block.Type == JsonTokenType.BeginObject ? new BlockImageCollection(block) : null;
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
        {
            _json = json;
        }


        /// <summary>
        ///   The single images of a refocus stack.
        /// </summary>
        public class ImageCollection : IEnumerable<Image>
        {
            /// <summary>
            ///   The "imageArray".
            /// </summary>
            private readonly JsonValue _json;


            /// <summary>
            ///   Gets the number of images.
            /// </summary>
            public int Count
            {
                get
                {
                    return _json.Count;
                }
            }


            /// <summary>
            ///   Gets the image at the specified index.
            /// </summary>
            /// <param name="index">
            ///   The index of the image.
            /// </param>
            public Image this[int index]
            {
                get
                {
                    return new Image(_json[index]);
                }
            }


            /// <summary>
            ///   Returns an enumerator of the images.
            /// </summary>
            public IEnumerator<Image> GetEnumerator()
            {
                for (int i = 0; i < Count; i++)
                {
                    yield return this[i];
                }
            }


            /// <summary>
            ///   Returns an enumerator of the images.
            /// </summary>
            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }


            /// <summary>
            ///   Initializes a new <see cref="ImageCollection"/> instance.
            /// </summary>
            /// <param name="json">
            ///   The "imageArray".
            /// </param>
            internal ImageCollection(JsonValue json)
            {
                _json = json;
            }
        }


        /// <summary>
        ///   A single image of a refocus stack, a JPEG component.
        /// </summary>
        public class Image
        {
            /// <summary>
            ///   The "imageArray" item.
            /// </summary>
            private readonly JsonValue _json;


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
            {
                _json = json;
            }
        }


        /// <summary>
        ///   The block of images of a refocus stack: one H.264 component holding the images
        ///   in the order of their metadata.
        /// </summary>
        public class BlockImageCollection : IEnumerable<BlockImage>
        {
            /// <summary>
            ///   The "blockOfImages" object.
            /// </summary>
            private readonly JsonValue _json;


            /// <summary>
            ///   Gets the reference of the block’s component.
            /// </summary>
            public string Reference
            {
                get
                {
                    return _json.GetString("blockOfImagesRef");
                }
            }


            /// <summary>
            ///   Gets the number of images.
            /// </summary>
            public int Count
            {
                get
                {
                    JsonValue metadata = _json["metadataArray"];
                    return metadata != null ? metadata.Count : 0;
                }
            }


            /// <summary>
            ///   Gets the metadata of the image at the specified index.
            /// </summary>
            /// <param name="index">
            ///   The index of the image in the block.
            /// </param>
            public BlockImage this[int index]
            {
                get
                {
                    return new BlockImage(_json["metadataArray"][index]);
                }
            }


            /// <summary>
            ///   Returns an enumerator of the images’ metadata.
            /// </summary>
            public IEnumerator<BlockImage> GetEnumerator()
            {
                for (int i = 0; i < Count; i++)
                {
                    yield return this[i];
                }
            }


            /// <summary>
            ///   Returns an enumerator of the images’ metadata.
            /// </summary>
            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }


            /// <summary>
            ///   Initializes a new <see cref="BlockImageCollection"/> instance.
            /// </summary>
            /// <param name="json">
            ///   The "blockOfImages" object.
            /// </param>
            internal BlockImageCollection(JsonValue json)
            {
                _json = json;
            }
        }


        /// <summary>
        ///   The metadata of an image in a block of images.
        /// </summary>
        public class BlockImage
        {
            /// <summary>
            ///   The "metadataArray" item.
            /// </summary>
            private readonly JsonValue _json;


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
