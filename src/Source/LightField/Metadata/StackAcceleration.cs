using System;
using System.Collections;
using System.Collections.Generic;
using ELTADEX.DravaRel.Text.Json;


namespace ELTADEX.Optics.LightField.Lytro.Metadata
{
    /// <summary>
    ///   Reads a stack of images, an entry of the picture’s "accelerationArray" holding its
    ///   images either as single images, the "imageArray", or as a block of images, the
    ///   "blockOfImages".
    /// </summary>
    /// <typeparam name="TImage">
    ///   The type of the single images.
    /// </typeparam>
    /// <typeparam name="TBlockImage">
    ///   The type of the metadata of an image in the block of images.
    /// </typeparam>
    public abstract class StackAcceleration<TImage, TBlockImage>
    {
        /// <summary>
        ///   The "accelerationArray" entry.
        /// </summary>
        private protected readonly JsonValue _json;


        /// <summary>
        ///   Makes a single image of an "imageArray" item.
        /// </summary>
        private readonly Func<JsonValue, TImage> _createImage;


        /// <summary>
        ///   Makes the metadata of an image in the block of a "metadataArray" item.
        /// </summary>
        private readonly Func<JsonValue, TBlockImage> _createBlockImage;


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
                return images != null && images.Type == JsonTokenType.BeginArray ? new ImageCollection(images, _createImage) : null;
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
                return block != null && block.Type == JsonTokenType.BeginObject ? new BlockImageCollection(block, _createBlockImage) : null;
            }
        }

        #endregion


        /// <summary>
        ///   Initializes a new <see cref="StackAcceleration{TImage, TBlockImage}"/> instance.
        /// </summary>
        /// <param name="json">
        ///   The "accelerationArray" entry.
        /// </param>
        /// <param name="createImage">
        ///   Makes a single image of an "imageArray" item.
        /// </param>
        /// <param name="createBlockImage">
        ///   Makes the metadata of an image in the block of a "metadataArray" item.
        /// </param>
        internal StackAcceleration(JsonValue json, Func<JsonValue, TImage> createImage, Func<JsonValue, TBlockImage> createBlockImage)
        {
            _json = json;
            _createImage = createImage;
            _createBlockImage = createBlockImage;
        }


        /// <summary>
        ///   The images of a stack, read from a JSON array.
        /// </summary>
        /// <typeparam name="TItem">
        ///   The type of the images.
        /// </typeparam>
        public abstract class ItemCollection<TItem> : IEnumerable<TItem>
        {
            /// <summary>
            ///   The JSON array of the images, or <c>null</c> when there is none.
            /// </summary>
            private readonly JsonValue _items;


            /// <summary>
            ///   Makes an image of an item of the array.
            /// </summary>
            private readonly Func<JsonValue, TItem> _create;


            /// <summary>
            ///   Gets the number of images.
            /// </summary>
            public int Count
            {
                get
                {
                    return _items != null ? _items.Count : 0;
                }
            }


            /// <summary>
            ///   Gets the image at the specified index.
            /// </summary>
            /// <param name="index">
            ///   The index of the image.
            /// </param>
            public TItem this[int index]
            {
                get
                {
                    return _create(_items[index]);
                }
            }


            /// <summary>
            ///   Returns an enumerator of the images.
            /// </summary>
            public IEnumerator<TItem> GetEnumerator()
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
            ///   Initializes a new <see cref="ItemCollection{TItem}"/> instance.
            /// </summary>
            /// <param name="items">
            ///   The JSON array of the images, or <c>null</c> when there is none.
            /// </param>
            /// <param name="create">
            ///   Makes an image of an item of the array.
            /// </param>
            internal ItemCollection(JsonValue items, Func<JsonValue, TItem> create)
            {
                _items = items;
                _create = create;
            }
        }


        /// <summary>
        ///   The single images of a stack.
        /// </summary>
        public class ImageCollection : ItemCollection<TImage>
        {
            /// <summary>
            ///   Initializes a new <see cref="ImageCollection"/> instance.
            /// </summary>
            /// <param name="json">
            ///   The "imageArray".
            /// </param>
            /// <param name="createImage">
            ///   Makes a single image of an "imageArray" item.
            /// </param>
            internal ImageCollection(JsonValue json, Func<JsonValue, TImage> createImage)
                : base(json, createImage)
            {
            }
        }


        /// <summary>
        ///   The block of images of a stack: one H.264 component holding the images in the
        ///   order of their metadata.
        /// </summary>
        public class BlockImageCollection : ItemCollection<TBlockImage>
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
            ///   Initializes a new <see cref="BlockImageCollection"/> instance.
            /// </summary>
            /// <param name="json">
            ///   The "blockOfImages" object.
            /// </param>
            /// <param name="createBlockImage">
            ///   Makes the metadata of an image in the block of a "metadataArray" item.
            /// </param>
            internal BlockImageCollection(JsonValue json, Func<JsonValue, TBlockImage> createBlockImage)
                : base(json["metadataArray"], createBlockImage)
            {
                _json = json;
            }
        }
    }
}
