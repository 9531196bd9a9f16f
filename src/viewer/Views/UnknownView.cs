/*
 * Describes a component it cannot show by keeping only its reference and length. Load requires the
 * component, ignores the package and reads no data.
 */
using System;
using ELTADEX.Optics.LightField.Lytro.IO;


namespace LytroCompatibleViewer
{
	public class UnknownView : ComponentView
	{
        private string _reference;
        private int _length;

        public string Reference { get { return _reference; } }
        public int Length { get { return _length; } }

        public override void Load(LightFieldComponent component, LightFieldPackage package)
        {
            if (component == null) throw new ArgumentNullException("component");

            _reference = component.Reference;
            _length = component.Length;
        }
	}
}
