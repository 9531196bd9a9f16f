/*
 * Shows a component's data as text: Load reads it once into Text, requiring the component and
 * ignoring the package.
 */
using System;
using ELTADEX.Optics.LightField.Lytro.IO;


namespace LytroCompatibleViewer
{
	public class TextView : ComponentView
	{
        private string _text;

        public string Text { get { return _text; } }

        public override void Load(LightFieldComponent component, LightFieldPackage package)
        {
            if (component == null) throw new ArgumentNullException("component");

            _text = component.GetDataAsString();
        }
	}
}
