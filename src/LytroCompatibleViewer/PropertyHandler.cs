/*
 * Reads metadata from a Lytro light-field package and exposes it to the Windows shell as a
 * read-only COM property store. The shell first calls one of the two public Initialize overloads,
 * which open the package and hand it to the private Initialize. That method parses the JSON
 * metadata and fills the sorted _properties list. GetCount, GetAt and GetValue then answer from
 * that list. SetValue refuses every write, so the list is only changed during initialization.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.WindowsAPICodePack.Shell;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;
using Microsoft.WindowsAPICodePack.ShellExtensions;
using Microsoft.WindowsAPICodePack.ShellExtensions.Interop;
using MS.WindowsAPICodePack.Internal;
using ELTADEX.DravaRel.Text.Json;
using ELTADEX.Optics.LightField.Lytro.IO;
using ELTADEX.Optics.LightField.Lytro.Metadata;
using ELTADEX.Optics.LightField.Lytro.Metadata.Json;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using Json = ELTADEX.Optics.LightField.Lytro.Metadata.Json;

namespace BrameTix.TheViewer
{
    /// <summary>
    /// The Guid is the COM class identifier the handler is registered under, and
    /// ClassInterfaceType.None exposes only the interfaces listed on the class.
    /// </summary>
    [
        Guid("BD8DD255-9BCF-4925-A92D-FE3545200735"),
        ProgId("LytroCompatibleViewer.PropertyHandler"),
        ComVisible(true),
        ClassInterface(ClassInterfaceType.None)
    ]
    public class PropertyHandler : IInitializeWithStream, IInitializeWithFile, IPropertyStore
    {
        void Log(string msg)
        {
            // Only IO and access errors are swallowed, so a failed log write does not turn a
            // successful shell call into an error; other exceptions still reach the caller.
            try
            {
                File.AppendAllText(@"I:\Desktop\Log.txt", DateTime.Now + " " + msg + Environment.NewLine);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        private const uint NotImplemented = 0x80004001;
        /// <summary>
        /// The Initialize overloads return these raw HRESULT values as uint, while the
        /// IPropertyStore methods use the HResult type.
        /// </summary>
        private const uint AccessDenied = 0x80030005;
        private const uint Unknown = 0x800300FD;
        private const uint Success = 0;

        public uint Initialize(IStream stream, AccessModes fileMode)
        {
            Log("Initialize with stream: " + fileMode);
            // Any request that includes write access is refused before the stream is touched,
            // which keeps the handler read-only.
            if (fileMode.HasFlag(AccessModes.Write) || fileMode.HasFlag(AccessModes.ReadWrite))
            {
                return AccessDenied;
            }

            try
            {
                var ss = new StorageStream(stream, true);
                Log("Stream length: " + ss.Length);
                Initialize(new LightFieldPackage(ss));
            }
            catch (Exception ex)
            {
                Log(ex.Message);
                return Unknown;
            }

            Log("Initialized with " + _properties.Count + " properties.");
            foreach (var property in _properties)
            {
                Log(property.Key + "=" + property.Value);
            }

            return Success;
        }

        public uint Initialize(string filePath, AccessModes fileMode)
        {
            if (fileMode.HasFlag(AccessModes.Write) || fileMode.HasFlag(AccessModes.ReadWrite))
            {
                return AccessDenied;
            }

            try
            {
                // Unlike the stream overload, this one does not log, and its bare catch turns
                // every error into Unknown.
                Initialize(new LightFieldPackage(new FileStream(filePath, FileMode.Open, FileAccess.Read)));
            }
            catch
            {
                return Unknown;
            }

            return Success;
        }

        /// <summary>
        /// The comparer orders keys by FormatId and then PropertyId, so the index GetAt hands out
        /// for a key stays the same across calls.
        /// </summary>
        private SortedList<PropertyKey, object> _properties = new SortedList<PropertyKey, object>(new PropertyKeyComparer());

        public PropertyHandler()
        {
        }

        private void Initialize(LightFieldPackage package)
        {
            // Only the first metadata entry is read; if there is none the method returns with no
            // properties and the caller still reports Success.
            var jsonMetadata = package.GetMetadata().FirstOrDefault();
            if (jsonMetadata == null)
                return;

            var master = new Master();
            master.LoadFromJson(jsonMetadata.GetDataAsString());

            string frameFile = null;
            string privFile = null;

            if (master.Picture != null)
            {
                var picMetadata = new PictureMetadata(master.Picture);
                // A starred picture gets rating 99 and any other picture gets 0.
                _properties[SystemProperties.System.Rating] = (uint)(picMetadata.IsStarred ? 99 : 0);

                if (picMetadata.Frame != null)
                {
                    frameFile = picMetadata.Frame.MetadataReference;
                    privFile = picMetadata.Frame.PrivateMetadataReference;
                }

                if (picMetadata.RefocusStack != null)
                {
                    _properties[SystemProperties.System.SoftwareUsed] = picMetadata.RefocusStack.Generator;
                    _properties[SystemProperties.System.Image.HorizontalSize] = (uint)picMetadata.RefocusStack.DisplayWidth;
                    _properties[SystemProperties.System.Image.VerticalSize] = (uint)picMetadata.RefocusStack.DisplayHeight;
                    // Dimensions is a display string, for example a 1080 by 1080 stack gives
                    // "1080×1080", while the two size properties keep the numbers.
                    _properties[SystemProperties.System.Image.Dimensions] = picMetadata.RefocusStack.DisplayWidth + "×" + picMetadata.RefocusStack.DisplayHeight;
                }
            }

            // The frame reference is only set when the picture block has a Frame, so no picture
            // means no camera properties.
            if (frameFile != null)
            {
                var frame = package.GetComponent(frameFile).FirstOrDefault();
                if (frame != null)
                {
                    var frameMetadata = new FrameMetadata();
                    frameMetadata.LoadFromJson(frame.GetDataAsString());
                    if (frameMetadata.Camera != null)
                    {
                        if (!string.IsNullOrEmpty(frameMetadata.Camera.Make))
                        {
                            _properties[SystemProperties.System.Photo.CameraManufacturer] = frameMetadata.Camera.Make;
                        }
                        if (!string.IsNullOrEmpty(frameMetadata.Camera.Model))
                        {
                            _properties[SystemProperties.System.Photo.CameraModel] = frameMetadata.Camera.Model;
                        }
                        if (!string.IsNullOrEmpty(frameMetadata.Camera.SerialNumber))
                        {
                            _properties[SystemProperties.System.Photo.CameraSerialNumber] = frameMetadata.Camera.SerialNumber;
                        }
                    }
                }
            }

            // The private metadata is read after the frame metadata, so any non-empty camera field
            // found here overwrites the value taken from the frame file.
            if (privFile != null)
            {
                var priv = package.GetComponent(privFile).FirstOrDefault();
                if (priv != null)
                {
                    var privMetadata = new FrameMetadata();
                    privMetadata.LoadFromJson(priv.GetDataAsString());
                    if (privMetadata.Camera != null)
                    {
                        if (!string.IsNullOrEmpty(privMetadata.Camera.Make))
                        {
                            _properties[SystemProperties.System.Photo.CameraManufacturer] = privMetadata.Camera.Make;
                        }
                        if (!string.IsNullOrEmpty(privMetadata.Camera.Model))
                        {
                            _properties[SystemProperties.System.Photo.CameraModel] = privMetadata.Camera.Model;
                        }
                        if (!string.IsNullOrEmpty(privMetadata.Camera.SerialNumber))
                        {
                            _properties[SystemProperties.System.Photo.CameraSerialNumber] = privMetadata.Camera.SerialNumber;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The decimal is truncated before matching, so 1.9 maps like 1 to 8, 2 maps to 3, 3 maps
        /// to 6, and every other value gives 0.
        /// </summary>
        static ushort ToPhotoOrientation(decimal orientation)
        {
            switch ((int)orientation)
            {
                case 1:
                    return 8;
                case 2:
                    return 3;
                case 3:
                    return 6;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// A whole value becomes value/1, for example 3 gives 3/1. A larger value keeps maxValue as
        /// numerator, for example 2.5 with 10 gives 10/4. A value of 1 or less keeps maxValue as
        /// denominator, for example 0.25 with 100 gives 25/100.
        /// </summary>
        static void ToFraction(decimal value, decimal maxValue, out uint numerator, out uint denominator)
        {
            if (decimal.Truncate(value) == value)
            {
                numerator = (uint)value;
                denominator = 1;
            }
            else if (value > 1M)
            {
                numerator = (uint)maxValue;
                denominator = (uint)decimal.Round(maxValue / value);
            }
            else
            {
                numerator = (uint)decimal.Round(maxValue * value);
                denominator = (uint)maxValue;
            }
        }

        public HResult GetCount(out uint propertyCount)
        {
            Log("GetCount");
            propertyCount = (uint)_properties.Count;
            return HResult.Ok;
        }

        public HResult GetAt(uint propertyIndex, out PropertyKey key)
        {
            Log("GetAt " + propertyIndex);
            key = default(PropertyKey);

            // The uint index is checked against the count before the cast to int, so an
            // out-of-range index returns InvalidArguments and key stays at its default.
            if (propertyIndex >= _properties.Count)
            {
                return HResult.InvalidArguments;
            }

            key = _properties.Keys[(int)propertyIndex];
            Log("GetAt -> " + key);
            return HResult.Ok;
        }

        public HResult GetValue(ref PropertyKey key, IntPtr pv)
        {
            Log("GetValue " + key);

            // A key with no stored value is written as an empty VARIANT and still returns Ok, so
            // the shell treats it as unset rather than as an error.
            if (_properties.ContainsKey(key))
            {
                Marshal.GetNativeVariantForObject(_properties[key], pv);
            }
            else
            {
                Marshal.GetNativeVariantForObject(null, pv);
            }

            return HResult.Ok;
        }

        public HResult SetValue(ref PropertyKey key, IntPtr pv)
        {
            Log("SetValue");
            return HResult.AccessDenied;
        }

        /// <summary>
        /// Commit reports Ok without doing anything, since SetValue has refused every change.
        /// </summary>
        public HResult Commit()
        {
            Log("Commit");
            return HResult.Ok;
        }

        class PropertyKeyComparer : IComparer<PropertyKey>
        {
            public int Compare(PropertyKey x, PropertyKey y)
            {
                // Keys are grouped by FormatId first; PropertyId only breaks ties within one
                // format.
                var formatComp = x.FormatId.CompareTo(y.FormatId);
                if (formatComp != 0)
                    return formatComp;
                return x.PropertyId.CompareTo(y.PropertyId);
            }
        }
    }
}
