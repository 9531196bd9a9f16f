using System;
using ELTADEX.DravaRel.Text.Json;
using ELTADEX.Optics.LightField.Lytro.Metadata.Json;


namespace ELTADEX.Optics.LightField.Lytro.Metadata
{
    /// <summary>
    ///   Reads and changes the picture of the package metadata: its favourite flag, its frame
    ///   and its accelerations.
    /// </summary>
    public class PictureMetadata
    {
        /// <summary>
        ///   The type of the "viewArray" entry that holds the favourite flag.
        /// </summary>
        private const string StarsViewType = "com.lytro.stars";

        /// <summary>
        ///   The type of the "accelerationArray" entry of a refocus stack.
        /// </summary>
        private const string RefocusStackType = "com.lytro.acceleration.refocusStack";

        /// <summary>
        ///   The type of the "accelerationArray" entry of a parallax stack.
        /// </summary>
        private const string ParallaxStackType = "com.lytro.acceleration.edofParallax";

        /// <summary>
        ///   The type of the "accelerationArray" entry of a depth map.
        /// </summary>
        private const string DepthMapType = "com.lytro.acceleration.depthMap";

        /// <summary>
        ///   The picture.
        /// </summary>
        private readonly Picture _picture;


        #region Public properties

        /// <summary>
        ///   Gets the picture with all its values and the changes made through this instance.
        /// </summary>
        public Picture JsonPicture
        {
            get
            {
                return _picture;
            }
        }


        /// <summary>
        ///   Gets or sets whether the picture is a favourite, the "starred" value of the
        ///   "com.lytro.stars" view.
        /// </summary>
        /// <remarks>
        ///   Setting adds the view when the picture has none.
        /// </remarks>
        public bool IsStarred
        {
            get
            {
                JsonValue view = FindEntry(_picture.Json["viewArray"], StarsViewType);
                return view != null && view.GetBoolean("vendorContent", "starred");
            }
            set
            {
                JsonValue views = _picture.Json["viewArray"];
                if (views == null)
                {
                    views = JsonValue.CreateArray();
                    _picture.Json["viewArray"] = views;
                }

                JsonValue view = FindEntry(views, StarsViewType);
                if (view == null)
                {
                    view = JsonValue.CreateObject();
                    view["type"] = JsonValue.FromString(StarsViewType);
                    views.Add(view);
                }
                if (view["vendorContent"] == null)
                {
                    view["vendorContent"] = JsonValue.CreateObject();
                }
                view["vendorContent"]["starred"] = JsonValue.FromBoolean(value);
            }
        }


        /// <summary>
        ///   Gets the references of the picture’s first frame, or <c>null</c> when it has none.
        /// </summary>
        public FrameReferences Frame
        {
            get
            {
                JsonValue frames = _picture.Json["frameArray"];
                JsonValue frame = frames != null && frames.Count > 0 ? frames[0]["frame"] : null;
                return frame != null ? new FrameReferences(frame) : null;
            }
        }


        /// <summary>
        ///   Gets the refocus stack of the picture, or <c>null</c> when it has none.
        /// </summary>
        public RefocusStackAcceleration RefocusStack
        {
            get
            {
                JsonValue acceleration = FindEntry(_picture.Json["accelerationArray"], RefocusStackType);
                return acceleration != null ? new RefocusStackAcceleration(acceleration) : null;
            }
        }


        /// <summary>
        ///   Gets the parallax stack of the picture, or <c>null</c> when it has none.
        /// </summary>
        public ParallaxStackAcceleration ParallaxStack
        {
            get
            {
                JsonValue acceleration = FindEntry(_picture.Json["accelerationArray"], ParallaxStackType);
                return acceleration != null ? new ParallaxStackAcceleration(acceleration) : null;
            }
        }


        /// <summary>
        ///   Gets the depth map of the picture, or <c>null</c> when it has none.
        /// </summary>
        public DepthMapAcceleration DepthMap
        {
            get
            {
                JsonValue acceleration = FindEntry(_picture.Json["accelerationArray"], DepthMapType);
                return acceleration != null ? new DepthMapAcceleration(acceleration) : null;
            }
        }

        #endregion


        #region Private methods

        /// <summary>
        ///   Returns the first entry of the specified type in an array.
        /// </summary>
        /// <param name="array">
        ///   The array of entries, or <c>null</c>.
        /// </param>
        /// <param name="type">
        ///   The "type" value of the entry.
        /// </param>
        /// <returns>
        ///   The entry, or <c>null</c> when there is none.
        /// </returns>
        private static JsonValue FindEntry(JsonValue array, string type)
        {
            for (int i = 0; array != null && i < array.Count; i++)
            {
                if (array[i].GetString("type") == type)
                {
                    return array[i];
                }
            }

            return null;
        }

        #endregion


        /// <summary>
        ///   Initializes a new <see cref="PictureMetadata"/> instance.
        /// </summary>
        /// <param name="picture">
        ///   The picture of the package metadata.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="picture"/> is <c>null</c>.
        /// </exception>
        public PictureMetadata(Picture picture)
        {
            if (picture == null)
            {
                throw new ArgumentNullException("picture");
            }

            _picture = picture;
        }


        /// <summary>
        ///   Gives the references of the components of a frame.
        /// </summary>
        public class FrameReferences
        {
            /// <summary>
            ///   The "frame" object.
            /// </summary>
            private readonly JsonValue _json;


            /// <summary>
            ///   Gets the reference of the raw sensor data.
            /// </summary>
            public string ImageReference
            {
                get
                {
                    return _json.GetString("imageRef");
                }
            }


            /// <summary>
            ///   Gets the reference of the frame metadata.
            /// </summary>
            public string MetadataReference
            {
                get
                {
                    return _json.GetString("metadataRef");
                }
            }


            /// <summary>
            ///   Gets the reference of the private metadata.
            /// </summary>
            public string PrivateMetadataReference
            {
                get
                {
                    return _json.GetString("privateMetadataRef");
                }
            }


            /// <summary>
            ///   Initializes a new <see cref="FrameReferences"/> instance.
            /// </summary>
            /// <param name="json">
            ///   The "frame" object.
            /// </param>
            internal FrameReferences(JsonValue json)
            {
                _json = json;
            }
        }
    }
}
