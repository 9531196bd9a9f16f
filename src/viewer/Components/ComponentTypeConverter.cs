/*
 * Turns a light-field component into a display label for data binding: a 'P' component becomes
 * "Package", an 'M' component gets "Metadata " before its reference, and any other shows its bare
 * reference.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ELTADEX.Optics.LightField.Lytro.IO;

namespace LytroCompatibleViewer
{
    /// <summary>
    /// Converts a component to its default display name (by its type).
    /// </summary>
    public class ComponentTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var component = value as LightFieldComponent;
            // Any value that is not a LightFieldComponent, null included, shows as null.
            if (component == null)
                return null;

            switch (component.ComponentType)
            {
                case 'P':
                    return "Package";
                case 'M':
                    return "Metadata " + component.Reference;
                default:
                    return component.Reference;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back always throws, so only one-way bindings can use this converter.
            throw new NotSupportedException();
        }
    }
}
