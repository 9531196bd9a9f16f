/*
 * Exposes one process-wide settings instance, wrapped by Synchronized so its values can be read
 * and written from several threads.
 */
using System.Configuration;

namespace LytroCompatibleViewer
{
    public sealed class ComponentSettings : ApplicationSettingsBase
    {
        private static readonly ComponentSettings _default = (ComponentSettings)Synchronized(new ComponentSettings());

        public static ComponentSettings Default
        {
            get { return _default; }
        }
    }
}
