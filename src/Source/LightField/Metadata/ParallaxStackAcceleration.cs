using System;
using ELTADEX.DravaRel.Text.Json;


namespace ELTADEX.Optics.LightField.Lytro.Metadata
{
    /// <summary>
    ///   Reads a parallax stack, the "com.lytro.acceleration.edofParallax" entry of the
    ///   picture’s "accelerationArray": images of the picture seen from several viewpoints
    ///   (X, Y).
    /// </summary>
    public class ParallaxStackAcceleration : StackAcceleration<ParallaxStackAcceleration.Image, ParallaxStackAcceleration.BlockImage>
    {
        /// <summary>
        ///   Initializes a new <see cref="ParallaxStackAcceleration"/> instance.
        /// </summary>
        /// <param name="json">
        ///   The "accelerationArray" entry.
        /// </param>
        internal ParallaxStackAcceleration(JsonValue json)
            : base(json, item => new Image(item), item => new BlockImage(item))
        {
        }


        /// <summary>
        ///   A single image of a parallax stack, a JPEG component.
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
            ///   Gets the horizontal position of the viewpoint.
            /// </summary>
            public double X
            {
                get
                {
                    return _json.GetDouble("coord", "x");
                }
            }


            /// <summary>
            ///   Gets the vertical position of the viewpoint.
            /// </summary>
            public double Y
            {
                get
                {
                    return _json.GetDouble("coord", "y");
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
    }
}
