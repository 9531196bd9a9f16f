using System;
using System.Collections.Generic;
using ELTADEX.DravaRel.Text.Json;
using ELTADEX.Optics.LightField.Lytro.Metadata.Json;


namespace ELTADEX.Optics.LightField.Lytro.Metadata
{
    /// <summary>
    ///   Reads the files of a files package (a camera backup), the "files" array of the package
    ///   metadata.
    /// </summary>
    public class FilesMetadata
    {
        /// <summary>
        ///   The "files" array.
        /// </summary>
        private readonly JsonValue _json;


        /// <summary>
        ///   Gets the files of the package.
        /// </summary>
        public IEnumerable<FileEntry> Files
        {
            get
            {
                for (int i = 0; i < _json.Count; i++)
                {
                    yield return new FileEntry(_json[i]);
                }
            }
        }


        /// <summary>
        ///   Initializes a new <see cref="FilesMetadata"/> instance.
        /// </summary>
        /// <param name="master">
        ///   The package metadata of a files package.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="master"/> is <c>null</c>.
        /// </exception>
        public FilesMetadata(Master master)
        {
            if (master == null)
            {
                throw new ArgumentNullException("master");
            }

            _json = master.Files;
        }


        /// <summary>
        ///   A file of a files package.
        /// </summary>
        public class FileEntry
        {
            /// <summary>
            ///   The "files" item.
            /// </summary>
            private readonly JsonValue _json;


            /// <summary>
            ///   Gets the path of the file on the camera, such as "C:\CALIB\…".
            /// </summary>
            public string FileName
            {
                get
                {
                    return _json.GetString("name");
                }
            }


            /// <summary>
            ///   Gets the reference of the file’s component.
            /// </summary>
            public string Reference
            {
                get
                {
                    return _json.GetString("dataRef");
                }
            }


            /// <summary>
            ///   Initializes a new <see cref="FileEntry"/> instance.
            /// </summary>
            /// <param name="json">
            ///   The "files" item.
            /// </param>
            internal FileEntry(JsonValue json)
            {
                _json = json;
            }
        }
    }
}
