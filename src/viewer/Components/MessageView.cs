using ELTADEX.Optics.LightField.Lytro.IO;

namespace LytroCompatibleViewer
{
    /// <summary>
    /// A view that shows a message instead of a component.
    /// </summary>
    public class MessageView : ComponentView
    {
        private string _message;

        public MessageView(string message)
        {
            _message = message;
        }

        /// <summary>
        /// Gets the message.
        /// </summary>
        public string Message
        {
            get { return _message; }
        }

        public override void Load(LightFieldComponent component, LightFieldPackage package)
        {
            // a message has no component to load
        }
    }
}
