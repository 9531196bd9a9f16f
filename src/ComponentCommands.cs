/*
 * Declares two routed UI commands, Export and ExportAll, each created once as a static instance
 * and exposed through a read-only property so bindings share it.
 */
using System.Windows.Input;

namespace LytroCompatibleViewer
  {
  public static class ComponentCommands
    {
    private static RoutedUICommand _export = new RoutedUICommand("Export", "Export", typeof(ComponentCommands));
    public static RoutedUICommand Export { get { return _export; } }
    private static RoutedUICommand _exportAll = new RoutedUICommand("ExportAll", "ExportAll", typeof(ComponentCommands));
    public static RoutedUICommand ExportAll { get { return _exportAll; } }
    }
  }
