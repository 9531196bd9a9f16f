/*
 * Defines four routed UI commands for web view sizing and defaults. Each is created once in a
 * static field, owned by WebViewCommands, and uses its name as its text. Read-only properties
 * expose them, so every binding and handler shares the same instances.
 */
using System.Windows.Input;

namespace LytroCompatibleViewer {
	public static class WebViewCommands {
		public static RoutedUICommand ShowDefault {
			get {
				return _showDefault;
			}
		}

		public static RoutedUICommand ShowMinimum {
			get {
				return _showMinimum;
			}
		}

		public static RoutedUICommand ShowMaximum {
			get {
				return _showMaximum;
			}
		}

		public static RoutedUICommand SetDefault {
			get {
				return _setDefault;
			}
		}

		static RoutedUICommand _showMinimum = new RoutedUICommand("ShowMinimum", "ShowMinimum", typeof(WebViewCommands));
		static RoutedUICommand _showMaximum = new RoutedUICommand("ShowMaximum", "ShowMaximum", typeof(WebViewCommands));
		static RoutedUICommand _showDefault = new RoutedUICommand("ShowDefault", "ShowDefault", typeof(WebViewCommands));
		static RoutedUICommand _setDefault = new RoutedUICommand("SetDefault", "SetDefault", typeof(WebViewCommands));
	}
}
