using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using static Win32.MediaFoundation;

namespace BrameTix.TheViewer
{
    /// <summary>
    /// Handles an image decoded from a block of images.
    /// </summary>
    /// <returns>false to stop the decoding, otherwise true.</returns>
    public delegate bool BlockImageDecodedEventHandler(int width, int height, PixelFormat format, BitmapPalette palette, byte[] data, int stride);

    /// <summary>
    /// Decodes a block of images (an H.264 elementary stream) with the H.264 decoder of Media Foundation.
    /// </summary>
    public class BlockImageDecoder
    {
        #region Media Foundation

        /// <summary>
        /// The class identifier of the H.264 decoder transform (CLSID_CMSH264DecoderMFT).
        /// </summary>
        private static readonly Guid H264DecoderClassId = new Guid("62CE7E72-4C71-4D20-B15D-452831A87D9D");

        /// <summary>
        /// The media type attribute of the shown area of a frame (MF_MT_MINIMUM_DISPLAY_APERTURE, an MFVideoArea).
        /// </summary>
        private static readonly Guid MinimumDisplayAperture = new Guid("D7388766-18FE-48C6-A177-EE894867C8C4");

        private const int MFVersion = 0x00020070;
        private const int MFStartupFull = 0;

        [DllImport("mfplat.dll", EntryPoint = "MFStartup", PreserveSig = false)]
        private static extern void MFStartup(int version, int flags);

        [DllImport("mfplat.dll", EntryPoint = "MFShutdown", PreserveSig = false)]
        private static extern void MFShutdown();

        #endregion

        #region Member variables

        /// <summary>
        /// The size of the decoded NV12 frames (the row stride is the width).
        /// </summary>
        private int _width, _height;

        /// <summary>
        /// The area of the frame that holds the image.
        /// </summary>
        private Int32Rect _area;

        /// <summary>
        /// The sample the decoder writes a frame to.
        /// </summary>
        private IMFSample _outputSample;

        #endregion

        /// <summary>
        /// Occurs when an image was decoded; the image is given in <see cref="PixelFormats.Bgr32"/>.
        /// </summary>
        public event BlockImageDecodedEventHandler BlockImageDecoded;

        #region Methods

        /// <summary>
        /// Decodes the images of a block; <see cref="BlockImageDecoded"/> occurs for each of them in turn.
        /// </summary>
        /// <param name="data">The H.264 elementary stream (Annex B byte stream).</param>
        /// <exception cref="COMException">The H.264 decoder is not available or failed.</exception>
        public void Decode(byte[] data)
        {
            MFStartup(MFVersion, MFStartupFull);
            try
            {
                var decoder = (IMFTransform)Activator.CreateInstance(Type.GetTypeFromCLSID(H264DecoderClassId, true));
                try
                {
                    Decode(decoder, data);
                }
                finally
                {
                    Marshal.ReleaseComObject(decoder);
                }
            }
            finally
            {
                MFShutdown();
            }
        }

        private void Decode(IMFTransform decoder, byte[] data)
        {
            decoder.SetInputType(0, CreateMediaType(MediaTypes.Video, VideoFormats.H264), TransformSetTypeFlags.None);
            SetOutputType(decoder);

            decoder.ProcessMessage(TransformMessageType.NotifyBeginStreaming, 0);
            decoder.ProcessMessage(TransformMessageType.NotifyStartOfStream, 0);

            // feed the units one by one, taking out every image they complete
            foreach (var unit in SplitUnits(data))
            {
                IMFSample sample = CreateSample();
                sample.AddBuffer(CreateMemoryBuffer(unit));
                Check(decoder.ProcessInput(0, sample, 0));

                if (!ProcessOutput(decoder)) return;
            }

            // take out the images still held by the decoder
            decoder.ProcessMessage(TransformMessageType.NotifyEndOfStream, 0);
            decoder.ProcessMessage(TransformMessageType.CommandDrain, 0);
            ProcessOutput(decoder);
        }

        /// <summary>
        /// Takes out the decoded images until the decoder needs more input.
        /// </summary>
        /// <returns>false when a handler stopped the decoding, otherwise true.</returns>
        private bool ProcessOutput(IMFTransform decoder)
        {
            for (; ; )
            {
                var output = new OutputDataBuffer[] { new OutputDataBuffer { StreamID = 0, Sample = _outputSample } };
                TransformProcessOutputStatus status;
                Result result = decoder.ProcessOutput(TransformProcessOutputFlags.None, 1, output, out status);

                if (result == Result.TransformNeedMoreInput)
                    return true;

                if (result == Result.TransformStreamChange)
                {
                    // the stream told the real frame size: set the output type again
                    SetOutputType(decoder);
                    continue;
                }

                Check(result);
                if (!OnImageDecoded()) return false;
            }
        }

        /// <summary>
        /// Sets the NV12 output type and prepares the output sample for its frame size.
        /// </summary>
        private void SetOutputType(IMFTransform decoder)
        {
            for (int i = 0; ; i++)
            {
                IMFMediaType outputType = decoder.GetOutputAvailableType(0, i);

                if (outputType.GetGuid(AttributeKeys.MediaTransformSubtype) == VideoFormats.NV12)
                {
                    decoder.SetOutputType(0, outputType, TransformSetTypeFlags.None);

                    ulong frameSize;
                    try
                    {
                        frameSize = outputType.GetUInt64(AttributeKeys.MediaTransformFrameSize);
                    }
                    catch (COMException)
                    {
                        // not known before the stream tells it (a stream change follows)
                        frameSize = 0;
                    }
                    _width = (int)(frameSize >> 32);
                    _height = (int)(frameSize & 0xFFFFFFFF);
                    _area = GetDisplayArea(outputType, _width, _height);

                    _outputSample = CreateSample();
                    _outputSample.AddBuffer(CreateMemoryBuffer(Math.Max(1, _width * _height * 3 / 2)));
                    return;
                }
            }
        }

        /// <summary>
        /// Converts the decoded frame and hands it over to <see cref="BlockImageDecoded"/>.
        /// </summary>
        /// <returns>false when a handler stopped the decoding, otherwise true.</returns>
        private bool OnImageDecoded()
        {
            var frame = new byte[_width * _height * 3 / 2];

            IMFMediaBuffer buffer = _outputSample.ConvertToContiguousBuffer();
            IntPtr pointer;
            int maxLength, currentLength;
            buffer.Lock(out pointer, out maxLength, out currentLength);
            try
            {
                Marshal.Copy(pointer, frame, 0, Math.Min(currentLength, frame.Length));
            }
            finally
            {
                buffer.Unlock();
            }

            int stride = _area.Width * 4;
            var image = new byte[stride * _area.Height];
            ConvertToBgr32(frame, image, stride);

            var handler = BlockImageDecoded;
            return handler == null || handler(_area.Width, _area.Height, PixelFormats.Bgr32, null, image, stride);
        }

        /// <summary>
        /// Converts the shown area of an NV12 frame (a Y plane, then U and V interleaved at half resolution)
        /// to Bgr32 by BT.601 (video levels).
        /// </summary>
        private void ConvertToBgr32(byte[] frame, byte[] image, int stride)
        {
            int chroma = _width * _height;

            for (int y = 0; y < _area.Height; y++)
            {
                int sy = _area.Y + y;
                for (int x = 0; x < _area.Width; x++)
                {
                    int sx = _area.X + x;
                    int uv = chroma + (sy / 2) * _width + (sx & ~1);

                    int c = frame[sy * _width + sx] - 16;
                    int d = frame[uv] - 128;
                    int e = frame[uv + 1] - 128;

                    int i = y * stride + x * 4;
                    image[i] = Clip((298 * c + 516 * d + 128) >> 8);
                    image[i + 1] = Clip((298 * c - 100 * d - 208 * e + 128) >> 8);
                    image[i + 2] = Clip((298 * c + 409 * e + 128) >> 8);
                }
            }
        }

        private static byte Clip(int value)
        {
            return (byte)(value < 0 ? 0 : (value > 255 ? 255 : value));
        }

        /// <summary>
        /// Gets the area of the frame that holds the image (H.264 frames are padded to whole macroblocks).
        /// </summary>
        private static Int32Rect GetDisplayArea(IMFMediaType type, int width, int height)
        {
            // MFVideoArea: OffsetX and OffsetY (each a WORD fraction and a short value), then the SIZE (two LONGs)
            var area = new byte[16];
            try
            {
                type.GetBlob(MinimumDisplayAperture, area, (uint)area.Length);
            }
            catch (COMException)
            {
                // no aperture: the whole frame is the image
                return new Int32Rect(0, 0, width, height);
            }

            return new Int32Rect(BitConverter.ToInt16(area, 2), BitConverter.ToInt16(area, 6), BitConverter.ToInt32(area, 8), BitConverter.ToInt32(area, 12));
        }

        /// <summary>
        /// Splits an Annex B byte stream into its units, each with its start code.
        /// </summary>
        private static IEnumerable<byte[]> SplitUnits(byte[] data)
        {
            int begin = 0;
            for (int i = 1; i + 2 < data.Length; i++)
            {
                if (data[i] == 0 && data[i + 1] == 0 && data[i + 2] == 1)
                {
                    int end = (data[i - 1] == 0) ? i - 1 : i;
                    if (end > begin)
                    {
                        yield return Slice(data, begin, end);
                        begin = end;
                    }
                    i += 2;
                }
            }

            yield return Slice(data, begin, data.Length);
        }

        private static byte[] Slice(byte[] data, int begin, int end)
        {
            var slice = new byte[end - begin];
            Buffer.BlockCopy(data, begin, slice, 0, slice.Length);
            return slice;
        }

        private static void Check(Result result)
        {
            if (result != Result.Success)
                Marshal.ThrowExceptionForHR((int)result);
        }

        #endregion
    }
}
