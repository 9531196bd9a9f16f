/*
 * Gives a view the list of files named in a package's master metadata; Load fills it and Files
 * exposes it.
 */
using System;
using System.Collections;
using ELTADEX.Optics.LightField.Lytro.IO;
using ELTADEX.Optics.LightField.Lytro.Metadata;
using ELTADEX.Optics.LightField.Lytro.Metadata.Json;


namespace LytroCompatibleViewer
{
	public class FilesView : ComponentView
	{
        // the files (FileName, Reference) of the files package
        private IEnumerable _files;

        public IEnumerable Files { get { return _files; } }

        public override void Load(LightFieldComponent component, LightFieldPackage package)
        {
            if (package == null) throw new ArgumentNullException("package");

            Master master = LoadMaster(package);
            // Without a master or a files entry, Load returns and Files stays as it was, which is
            // null before any successful load.
            if (master == null || master.Files == null)
                return;

            _files = new FilesMetadata(master).Files;
        }
	}
}
