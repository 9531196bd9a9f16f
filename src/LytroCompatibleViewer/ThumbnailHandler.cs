/*
 * Provides the Windows shell with thumbnails of .lfp light field packages through COM. Register
 * and Unregister add or remove the registry entries that map .lfp to this class and to
 * PropertyHandler, and IsRegistered checks that both entries exist and name those classes. The
 * shell must call Initialize first: it parses the stream into _package. GetThumbnail then gets
 * image bytes from GetImageData, scales them to the requested size and returns a GDI bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.ShellExtensions;
using Microsoft.WindowsAPICodePack.ShellExtensions.Interop;
using MS.WindowsAPICodePack.Internal;
using ELTADEX.DravaRel.Win32;
using ELTADEX.Optics.LightField.Lytro.IO;
using ELTADEX.Optics.LightField.Lytro.Metadata;
using ELTADEX.Optics.LightField.Lytro.Metadata.Json;
using LytroCompatibleViewer;
using Image = System.Drawing.Image;

namespace BrameTix.TheViewer
{
    [
        Guid("895F096F-75D6-4E12-A940-B606A787A9C5"),
        ProgId("LytroCompatibleViewer.ThumbnailHandler"),
        ComVisible(true),
        ClassInterface(ClassInterfaceType.None)
    ]
    public class ThumbnailHandler : IInitializeWithStream, IThumbnailProvider
    {
        /// <summary>
        /// The shell extension subkey is the interface ID of IThumbnailProvider; its default value
        /// names the handler class.
        /// </summary>
        private const string ThumbnailHandlerKey = @".lfp\ShellEx\{E357FCCD-A995-4576-B01F-234630154E96}";
        private const string PropertyHandlerKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\PropertySystem\PropertyHandlers\.lfp";

        private const uint AccessDenied = 0x80030005;
        private const uint Unknown = 0x800300FD;
        private const uint Success = 0;

        /// <summary>
        /// Null until Initialize succeeds; if GetThumbnail runs without it, the exception is caught
        /// and Fail is returned.
        /// </summary>
        private LightFieldPackage _package;

        public static bool IsRegistered
        {
            get
            {
                using (var thumbnailKey = Registry.ClassesRoot.OpenSubKey(ThumbnailHandlerKey))
                using (var propertyKey = Registry.LocalMachine.OpenSubKey(PropertyHandlerKey))
                {
                    // Both default values must equal the braced GUID strings, ignoring case; a
                    // missing key counts as not registered.
                    return thumbnailKey != null && propertyKey != null
                        && string.Equals(thumbnailKey.GetValue(null) as string, typeof(ThumbnailHandler).GUID.ToString("B"), StringComparison.OrdinalIgnoreCase)
                        && string.Equals(propertyKey.GetValue(null) as string, typeof(PropertyHandler).GUID.ToString("B"), StringComparison.OrdinalIgnoreCase);
                }
            }
        }

        [ComRegisterFunction]
        public static void Register(Type type)
        {
            using (var classesRoot = RegistryEx.GetScopedClassesRoot(RegistryScope.System, true))
            using (var key = classesRoot.CreateSubKey(ThumbnailHandlerKey))
            {
                key.SetValue(null, type.GUID.ToString("B"));
            }

            using (var key = Registry.LocalMachine.CreateSubKey(PropertyHandlerKey))
            {
                key.SetValue(null, typeof(PropertyHandler).GUID.ToString("B"));
            }
        }

        [ComUnregisterFunction]
        public static void Unregister(Type type)
        {
            using (var classesRoot = RegistryEx.GetScopedClassesRoot(RegistryScope.System, true))
            {
                // The false argument means a missing key raises no exception.
                classesRoot.DeleteSubKey(ThumbnailHandlerKey, false);
            }

            Registry.LocalMachine.DeleteSubKey(PropertyHandlerKey, false);

            // the copy made for the shell integration is still loaded by the shell: it goes at restart
            var path = new Uri(type.Assembly.CodeBase).LocalPath;
            // Only the copy at the shell integration path is scheduled for deletion; other
            // assembly locations are left as they are.
            if (string.Equals(path, App.GetShellIntegrationPath(false), StringComparison.OrdinalIgnoreCase))
            {
                Interop.DeleteFileOnRestart(path);
            }
        }

        public uint Initialize(IStream stream, AccessModes fileMode)
        {
            // The package is only read, so any request that includes write access is refused.
            if (fileMode.HasFlag(AccessModes.Write) || fileMode.HasFlag(AccessModes.ReadWrite))
            {
                return AccessDenied;
            }

            try
            {
                // The package constructor reads every section at once, so a malformed or truncated
                // stream fails here and returns Unknown.
                _package = new LightFieldPackage(new StorageStream(stream, true));
            }
            catch
            {
                return Unknown;
            }

            return Success;
        }

        public HResult GetThumbnail(uint cx, out IntPtr hBitmap, out ThumbnailAlphaType alphaType)
        {
            // The out values are set before the try block so that every Fail path still returns
            // defined values.
            hBitmap = IntPtr.Zero;
            alphaType = ThumbnailAlphaType.NoAlphaChannel;

            try
            {
                var data = GetImageData();
                if (data == null)
                {
                    return HResult.Fail;
                }

                using (var image = Image.FromStream(new MemoryStream(data)))
                {
                    // The longer side is scaled to cx. For example, cx 256 on a 1080×720 image
                    // gives width 256 and height round(170.67) = 171; the Math.Max calls keep a
                    // very thin side at 1 pixel rather than 0.
                    var scale = (double)cx / Math.Max(image.Width, image.Height);
                    var width = Math.Max(1, (int)Math.Round(image.Width * scale));
                    var height = Math.Max(1, (int)Math.Round(image.Height * scale));

                    using (var thumbnail = new Bitmap(width, height))
                    {
                        using (var graphics = Graphics.FromImage(thumbnail))
                        {
                            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                            graphics.DrawImage(image, 0, 0, width, height);
                        }

                        // GetHbitmap makes a separate GDI bitmap, so disposing thumbnail
                        // afterwards leaves it intact; the caller receives ownership of it.
                        hBitmap = thumbnail.GetHbitmap();
                    }
                }
            }
            catch
            {
                // Also covers data that Image.FromStream cannot decode.
                return HResult.Fail;
            }

            return HResult.Ok;
        }

        private byte[] GetImageData()
        {
            // the picture's default refocus image: the one nearest the default lambda
            var jsonMetadata = _package.GetMetadata().FirstOrDefault();
            // Only the first metadata section is used.
            if (jsonMetadata != null)
            {
                var master = new Master();
                master.LoadFromJson(jsonMetadata.GetDataAsString());

                if (master.Picture != null)
                {
                    var stack = new PictureMetadata(master.Picture).RefocusStack;
                    if (stack != null && stack.HasImages && stack.Images.Count > 0)
                    {
                        // Picks the smallest distance from the default lambda, and OrderBy keeps
                        // list order on ties. For example, with a default of 0 and lambdas -2, 1
                        // and 3, the image with lambda 1 is chosen.
                        var nearest = stack.Images.OrderBy(i => Math.Abs(i.Lambda - stack.DefaultLambda)).First();
                        var component = _package.GetComponent(nearest.Reference).FirstOrDefault();
                        if (component != null)
                        {
                            return component.Data;
                        }
                    }
                }
            }

            // or else the first JPEG component
            for (int i = 1; i < _package.ComponentsCount; i++)
            {
                // Index 0 is the package header itself, so the search starts at 1.
                var data = _package.GetComponent(i).Data;
                // A JPEG begins with the bytes FF D8 FF.
                if (data.Length > 3 && data[0] == 0xFF && data[1] == 0xD8 && data[2] == 0xFF)
                {
                    return data;
                }
            }

            // A null result makes GetThumbnail return Fail.
            return null;
        }
    }
}
