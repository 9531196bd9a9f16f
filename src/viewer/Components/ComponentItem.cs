using System;
using ELTADEX.Optics.LightField.Lytro.IO;

namespace LytroCompatibleViewer
{
    /// <summary>
    /// An item of the component list: a component, its name and the view that shows it.
    /// </summary>
    public class ComponentItem
    {
        /// <summary>
        /// Gets or sets the component.
        /// </summary>
        public LightFieldComponent Component { get; set; }

        /// <summary>
        /// Gets or sets the name shown in the list.
        /// </summary>
        public string FriendlyName { get; set; }

        /// <summary>
        /// Gets or sets the view once it was created.
        /// </summary>
        public ComponentView View { get; set; }

        /// <summary>
        /// Gets or sets the type of the view to create (null to guess it from the data).
        /// </summary>
        public Type ViewType { get; set; }
    }
}
