/*
 * Hosts the viewer's main window. It opens a light field package off the UI thread and turns each
 * package component into a list item whose name and view type come from the package's JSON
 * metadata. It then shows a lazily created view for the selected item. Views are cached on their
 * items and written back into the package when an item is deselected, before saving, and through
 * the save prompt on close or open. Commands and context-menu events go to the current view,
 * components can be exported singly or all at once, and a status stack lets nested operations
 * restore earlier status text and cursor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using Microsoft.Win32;
using BrameTix.TheViewer;
using ELTADEX.DravaRel.Text.Json;
using ELTADEX.DravaRel.Windows.Threading;
using ELTADEX.Optics.LightField.Lytro.IO;
using ELTADEX.Optics.LightField.Lytro.Metadata;
using ELTADEX.Optics.LightField.Lytro.Metadata.Json;


namespace LytroCompatibleViewer
  {
  ///<summary>
  /// Interaction logic for MainWindow.xaml
  ///</summary>
  public partial class MainWindow : Window
    {
    ///<summary>
    /// Initializes a new instance of the MainWindow class.
    ///</summary>
    public MainWindow()
      {
      this.InitializeComponent();

      this.Title = "LYTRO™ Compatible Viewer";

      // Startup work runs in OnMainWindowLoaded rather than here, so a file named on the command
      // line is loaded only once the window exists.
      this.Loaded += this.OnMainWindowLoaded;
      }


    private void OnMainWindowLoaded(object sender, RoutedEventArgs e)
      {
      this.SetStatus("Ready.", false);

      // Only the first startup argument is used, and it is treated as a file path.
      if (App.Current.StartupArguments != null && App.Current.StartupArguments.Length > 0)
        {
        var bitmap_image_mem = new byte[] { 0x42, 0x4d, 0x1e, 0x00, 0x00, 0x00, 0x00, 0x00,
                                            0x00, 0x00, 0x1a, 0x00, 0x00, 0x00, 0x0c, 0x00,
                                            0x00, 0x00, 0x01, 0x00, 0x01, 0x00, 0x01, 0x00,
                                            0x18, 0x00, 0xff, 0xff, 0xff, 0x00 };

        BitmapFrame.Create(new MemoryStream(bitmap_image_mem));
        this.Load(App.Current.StartupArguments[0]);
        }

      // Runs even when a startup file was given; Load returns at its first await, so the update
      // check starts while the package is still loading.
      this.TryUpdate();
      }

    private void TryUpdate()
      {
      // A broken user settings file surfaces as a ConfigurationException when the settings are
      // first read; it is reported in the status bar, and any other failure is ignored so startup
      // continues.
      try
        {
        if (AppSettings.Default.AutoUpdateCheck)
          {
          // Checks at most once per 30 days, for example a last check 31 days ago triggers one,
          // and the check itself runs on the thread pool so the window stays responsive.
          if ((DateTime.Now - AppSettings.Default.LastUpdateCheck).TotalDays > 30)
            Task.Run(new Action(this.UpdateCheck));
          }
        }
      catch (System.Configuration.ConfigurationException)
        {
        this.SetStatus("Error loading user settings.", false);
        }
      catch
        {
        }
      }

    protected override void OnClosing(CancelEventArgs e)
      {
      // SaveCheck may set e.Cancel when the user cancels or a save fails; in that case settings
      // are not saved and base.OnClosing is not called, so the window stays open.
      this.SaveCheck(e);
      if (!e.Cancel)
        {
        this.PushStatus("Saving user settings...", false);
        // Failures while saving settings are swallowed so they never block closing; PopStatus
        // still runs because it follows the try block.
        try
          {
          AppSettings.Default.Save();
          ComponentSettings.Default.Save();
          }
        catch
          {
          }
        this.PopStatus();

        base.OnClosing(e);
        }
      }


    /// <summary>
    /// Runs on a thread-pool thread, so the prompt is marshalled to the UI thread with BeginInvoke
    /// and this method does not wait for the answer.
    /// </summary>
    private void UpdateCheck()
      {
      if (OptionsWindow.IsUpdateAvailable)
        {
        this.Dispatcher.BeginInvoke(new Action(() =>
          {
          if (System.Windows.MessageBox.Show(this, "A newer version of the application is available. Update now?",
              "LYTRO™ Compatible Viewer", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            { 
            var options = new OptionsWindow { Owner = this };
            options.ShowDialogAndUpdate();
            }
          }));
        }

      // Set whether or not an update was found or accepted, which restarts the 30-day interval in
      // TryUpdate; it is persisted only when OnClosing saves the settings.
      AppSettings.Default.LastUpdateCheck = DateTime.Now;
      }

    private void SaveCheck(CancelEventArgs e)
      {
      this.PushStatus("Checking unsaved changes...", false);
      // Asks once per item with unsaved edits. "No" stops asking about the remaining items, "Yes"
      // saves the whole package (which may set e.Cancel if the save dialog is dismissed or writing
      // fails), and "Cancel" cancels the close or open.
      foreach (ComponentItem item in this.ComponentList.Items)
        {
        if (item.View != null && item.View.IsSavePending)
          {
          MessageBoxResult result = MessageBox.Show(this, "Save changes?",
            "LYTRO™ Compatible Viewer", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
          if (result == MessageBoxResult.No) break;
          if (result == MessageBoxResult.Yes) { this.OnSaveClicked(this, e); }
          else e.Cancel = true;
          if (e.Cancel) break;
          }
        }
      this.PopStatus();
      }

    /// <summary>
    /// Swaps in a new package. The list is cleared before _package is replaced, so a selection
    /// change on the removed items still saves their views into the old package rather than into
    /// null.
    /// </summary>
    private async void Load(string path)
      {
      ComponentDependency.Clear();

      this.ComponentList.ItemsSource = null;

      this.PushStatus("Loading...", true);

      this._path = path;
      this._package = null;
      try
        {
        // Opening and parsing run on the thread pool; any exception leaves _package null, which is
        // shown below as an unloadable file instead of being thrown from this async void method.
        this._package = await Task.Run(() => new LightFieldPackage(File.OpenRead(path)));
        }
      catch
        {
        }

      // The title follows the chosen path even when loading failed.
      this.Title = Path.GetFileName(path) + " - LYTRO™ Compatible Viewer";

      if (this._package != null)
        {
        this.ComponentList.ItemsSource = this.GenerateComponentItems(this._package);
        // Selecting the first item raises OnComponentSelected, which creates and shows its view.
        this.ComponentList.SelectedIndex = 0;
        }
      else
        {
        this.ComponentView.Content = new MessageView("This file cannot be loaded.");
        }

      this.PopStatus();
      }

    /// <summary>
    /// Builds one item per component, named by ComponentTypeConverter, then refines names and view
    /// types from the package metadata. Later assignments overwrite earlier ones for the same
    /// index, so the order of the blocks below decides the result. Items left without a ViewType
    /// are classified by content sniffing in CreateViewFor.
    /// </summary>
    private IEnumerable<ComponentItem> GenerateComponentItems(LightFieldPackage package)
      {
      var componentItems = new ComponentItem[package.ComponentsCount];

      var converter = new ComponentTypeConverter();
      for (int c = 0; c < componentItems.Length; c++)
        {
        var item = new ComponentItem();
        item.Component = package.GetComponent(c);
        item.FriendlyName = (string)converter.Convert(item.Component, typeof(string), null, null);
        componentItems[c] = item;
        }

      // Item 0 is assigned directly in several branches, so all of the metadata handling is
      // skipped for an empty package.
      if (componentItems.Length > 0)
        {
        LightFieldComponent metadata = null;
        // If several metadata components exist, each is named, but only the last one is parsed.
        foreach (var index in package.GetMetadataIndices())
          {
          componentItems[index].FriendlyName = "Package Metadata";
          metadata = componentItems[index].Component;
          }

        if (metadata != null && metadata.Length > 0)
          {
          var masterMetadata = new Master();
          masterMetadata.LoadFromJson(metadata.GetDataAsString());

          if (masterMetadata.Picture != null)
            {
            var pictureMetadata = new PictureMetadata(masterMetadata.Picture);

            var refocusStack = pictureMetadata.RefocusStack;
            if (refocusStack != null)
              {
              // A refocus or parallax stack marks item 0 as the web-style prerendered package.
              componentItems[0].ViewType = typeof(WebViewModel);
              componentItems[0].FriendlyName = "Prerendered Package";

              if (refocusStack.HasImages)
                {
                foreach (var image in refocusStack.Images)
                  {
                  foreach (var index in package.GetComponentIndices(image.Reference))
                    {
                    componentItems[index].FriendlyName = string.Format("Prerendered λ = {0:F2}", image.Lambda);
                    componentItems[index].ViewType = typeof(ImageViewModel);
                    }
                  }
                }

              if (refocusStack.HasBlockImages)
                {
                foreach (var index in package.GetComponentIndices(refocusStack.BlockImages.Reference))
                  {
                  componentItems[index].FriendlyName = "Prerendered Refocus Block";
                  componentItems[index].ViewType = typeof(RefocusImageBlockViewModel);
                  }
                }

              if (refocusStack.LookupTable != null)
                {
                foreach (var index in package.GetComponentIndices(refocusStack.LookupTable.Reference))
                  {
                  componentItems[index].FriendlyName = "Depth Lookup Table";
                  // Lookup tables of at most 50 by 50 get the coarse view, larger ones the fine
                  // view; for example 40x40 is coarse, while 51x20 is fine because the width
                  // exceeds 50.
                  componentItems[index].ViewType = (refocusStack.LookupTable.Width <= 50 && refocusStack.LookupTable.Height <= 50) ? typeof(DepthLutCoarseViewModel) : typeof(DepthLutFineViewModel);
                  }
                }
              }

            var parallaxStack = pictureMetadata.ParallaxStack;
            if (parallaxStack != null)
              {
              componentItems[0].ViewType = typeof(WebViewModel);
              componentItems[0].FriendlyName = "Prerendered Package";

              if (parallaxStack.HasImages)
                {
                foreach (var image in parallaxStack.Images)
                  {
                  foreach (var index in package.GetComponentIndices(image.Reference))
                    {
                    componentItems[index].FriendlyName = string.Format("Prerendered X = {0:F2}, Y = {1:F2}", image.X, image.Y);
                    componentItems[index].ViewType = typeof(ImageViewModel);
                    }
                  }
                }

              if (parallaxStack.HasBlockImages)
                {
                foreach (var index in package.GetComponentIndices(parallaxStack.BlockImages.Reference))
                  {
                  componentItems[index].FriendlyName = "Prerendered Parallax Block";
                  componentItems[index].ViewType = typeof(ParallaxImageBlockViewModel);
                  }
                }
              }

            var depthMap = pictureMetadata.DepthMap;
            // A depth map only takes over item 0 when no refocus or parallax stack has already
            // given it a view type.
            if (depthMap != null && componentItems[0].ViewType == null)
              {
              componentItems[0].ViewType = typeof(DepthMapViewModel);
              componentItems[0].FriendlyName = "Depth Map Package";

              foreach (var index in package.GetComponentIndices(depthMap.DepthMapReference))
                {
                componentItems[index].FriendlyName = "Depth Lookup Table";
                componentItems[index].ViewType = (depthMap.Width <= 50 && depthMap.Height <= 50) ? typeof(DepthLutCoarseViewModel) : typeof(DepthLutFineViewModel);
                }
              foreach (var index in package.GetComponentIndices(depthMap.ConfidenceMapReference))
                {
                componentItems[index].FriendlyName = "Depth Confidence Table";
                componentItems[index].ViewType = (depthMap.Width <= 50 && depthMap.Height <= 50) ? typeof(DepthLutCoarseViewModel) : typeof(DepthLutFineViewModel);
                }
              }

            if (pictureMetadata.Frame != null)
              {
              // Raw frame data overrides any earlier choice for item 0, making it a FieldView even
              // if a stack or depth map had set it.
              foreach (var index in package.GetComponentIndices(pictureMetadata.Frame.ImageReference))
                {
                componentItems[index].FriendlyName = "Raw Sensor Data";
                componentItems[index].ViewType = typeof(RawView);

                componentItems[0].FriendlyName = "Light Field Package";
                componentItems[0].ViewType = typeof(FieldView);
                }

              foreach (var index in package.GetComponentIndices(pictureMetadata.Frame.MetadataReference))
                {
                componentItems[index].FriendlyName = "Frame Metadata";
                componentItems[index].ViewType = typeof(TextView);
                }

              foreach (var index in package.GetComponentIndices(pictureMetadata.Frame.PrivateMetadataReference))
                {
                componentItems[index].FriendlyName = "Private Metadata";
                componentItems[index].ViewType = typeof(TextView);
                }
              }
            }
          else if (masterMetadata.Files != null)
            {
            // files package
            var filesMetadata = new FilesMetadata(masterMetadata);

            // A files package names each listed component after its file name and picks a view
            // from the extension; unknown extensions keep the default name-less ViewType so
            // sniffing decides later.
            componentItems[0].ViewType = typeof(FilesView);
            componentItems[0].FriendlyName = "Files Package";

            foreach (var file in filesMetadata.Files)
              {
              Type viewType = this.GetViewTypeForPath(file.FileName);
              foreach (var index in package.GetComponentIndices(file.Reference))
                {
                componentItems[index].FriendlyName = file.FileName;
                if (viewType != null) componentItems[index].ViewType = viewType;
                }
              }
            }
          }
        }

      return componentItems;
      }

    /// <summary>
    /// Prefers the item's ViewType, created through its public parameterless constructor; if there
    /// is none, or the type has no such constructor, the view is chosen by sniffing the component
    /// bytes in the order JSON, JPEG, H.264, and otherwise UnknownView.
    /// </summary>
    private ComponentView CreateViewFor(ComponentItem componentItem)
      {
      if (componentItem == null) throw new ArgumentNullException("componentItem");

      Type viewType = componentItem.ViewType;
      if (viewType != null)
        {
        var constructor = viewType.GetConstructor(Type.EmptyTypes);
        if (constructor != null) return (ComponentView)constructor.Invoke(null);
        }

      var component = componentItem.Component;
      if (this.IsJson(component.Data)) return new TextView();
      if (this.IsJfif(component.Data)) return new ImageViewModel();
      if (this.IsH264(component.Data)) return new ImageBlockViewModel();
      return new UnknownView();
      }

    /// <summary>
    /// Matching is case-insensitive, so "NOTES.TXT" gets a TextView; a path without an extension
    /// yields an empty string and returns null.
    /// </summary>
    private Type GetViewTypeForPath(string path)
      {
      string extension = Path.GetExtension(path);
      if (extension.Equals(".txt", StringComparison.OrdinalIgnoreCase))
        return typeof(TextView);
      if (extension.Equals(".raw", StringComparison.OrdinalIgnoreCase))
        return typeof(RawView);
      return null;
      }


    private void OnComponentSelected(object sender, SelectionChangedEventArgs e)
      {
      // Each deselected item writes its view's edits back into its component and the package,
      // which keeps the package current without an explicit save per view.
      foreach (ComponentItem componentItem in e.RemovedItems)
        {
        if (componentItem.View != null)
          {
          componentItem.View.Save(componentItem.Component, this._package);
          }
        }

      var selectedItem = this.ComponentList.SelectedItem as ComponentItem;
      if (selectedItem == null)
        {
        this.ComponentView.Content = new MessageView("Select a component to view.");
        }
      else
        {
        // Views are created on first selection and cached on the item, so switching back shows the
        // same instance with its edits and state intact.
        if (selectedItem.View == null)
          {
          var view = this.CreateViewFor(selectedItem);
          // A failed load is reported through the view's progress display instead of being thrown,
          // and the view is still shown and cached.
          try { view.Load(selectedItem.Component, this._package); }
          catch (Exception x) { view.Progress.DoneWithError(x); }
          this.ComponentView.Content = selectedItem.View = view;
          }
        else
          {
          this.ComponentView.Content = selectedItem.View;
          }
        }
      }


    /// <summary>
    /// Treats a hyperlink's target as a component reference and selects that component; with
    /// several matches, the last index wins.
    /// </summary>
    private void OnViewRequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
      {
      if (this._package == null) return;

      var hyperlink = e.OriginalSource as System.Windows.Documents.Hyperlink;
      if (hyperlink != null && hyperlink.NavigateUri != null)
        {
        int componentIndex = -1;
        foreach (var index in this._package.GetComponentIndices(hyperlink.NavigateUri.OriginalString))
          componentIndex = index;

        // The bounds check ignores references that match nothing (index stays -1) or fall outside
        // the list.
        if (componentIndex >= 0 && componentIndex < this.ComponentList.Items.Count)
          {
          this.ComponentList.SelectedIndex = componentIndex;
          }
        }
      }


    private void OnViewCommandExecuted(object sender, ExecutedRoutedEventArgs e)
      {
      this.ForwardToView(view => view.OnCommandExecuted(sender, e));
      }

    private void OnViewCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
      this.ForwardToView(view => view.OnCommandCanExecute(sender, e));
      }

    private void OnViewContextMenuOpening(object sender, ContextMenuEventArgs e)
      {
      this.ForwardToView(view => view.OnViewContextMenuOpening(sender, e));
      }

    private void OnViewContextMenuClosing(object sender, ContextMenuEventArgs e)
      {
      this.ForwardToView(view => view.OnViewContextMenuClosing(sender, e));
      }

    /// <summary>
    /// Nothing is forwarded while no package is loaded, or when the content area shows something
    /// other than a ComponentView, such as after a failed load.
    /// </summary>
    private void ForwardToView(Action<ComponentView> action)
      {
      if (this._package == null) return;

      var view = this.ComponentView.Content as ComponentView;
      if (view != null) action(view);
      }


    private void OnOpenClicked(object sender, RoutedEventArgs e)
      {
      // A fresh CancelEventArgs lets SaveCheck veto the open when the user cancels or saving
      // fails.
      var ea = new CancelEventArgs();
      this.SaveCheck(ea);
      if (ea.Cancel) return;

      this.PushStatus("Loading...", true);
      var ofd = new OpenFileDialog { };
      ofd.Filter = "All Light Field Pictures (*.lfp)|*.lfp;*.C.?|Web Light Field Pictures (*stk.lfp)|*stk.lfp|Camera Backup Files|*.C.?|All files|*.*";
      if (ofd.ShowDialog(this) == true) Load(ofd.FileName);
      // Load returns at its first await after pushing its own entry, so this pop removes that
      // entry and Load's final pop removes this one; the stack only counts entries, so the two
      // still balance.
      this.PopStatus();
      }

    /// <summary>
    /// Used both as a click handler and from SaveCheck; when e is a CancelEventArgs, dismissing the
    /// dialog or a failed write sets Cancel so the caller aborts closing or opening.
    /// </summary>
    private void OnSaveClicked(object sender, EventArgs e)
      {
      if (this._path == null) return;

      var sfd = new SaveFileDialog { };
      // Path methods can throw on unusual characters in the stored path; the dialog then simply
      // opens without defaults.
      try
        {
        sfd.FileName = Path.GetFileName(this._path);
        sfd.InitialDirectory = Path.GetDirectoryName(this._path);
        }
      catch
        {
        }
      sfd.Filter = "Light Field Pictures (*.lfp)|*.lfp|All files|*.*";
      // Selects the .lfp filter when the current file has that extension, otherwise "All files".
      sfd.FilterIndex = Path.GetExtension(this._path).Equals(".lfp", StringComparison.OrdinalIgnoreCase) ? 1 : 2;

      if (sfd.ShowDialog() == true)
        {
        this.PushStatus("Saving...", true);
        var item = this.ComponentList.SelectedItem as ComponentItem;
        // Only the selected view needs saving here, since other views were saved when they were
        // deselected.
        if (item != null) item.View.Save(item.Component, this._package);
        try
          {
          using (var stream = File.Create(sfd.FileName)) this._package.WriteTo(stream);
          // The new path is remembered only after a successful write, so later saves and the idle
          // status text use it.
          this._path = sfd.FileName;
          }
        catch
          {
          MessageBox.Show(this, "Saving failed.", "LYTRO™ Compatible Viewer", MessageBoxButton.OK, MessageBoxImage.Hand);
          var ca = e as CancelEventArgs;
          if (ca != null) ca.Cancel = true;
          }
        this.PopStatus();
        }
      else
        {
        var ca = e as CancelEventArgs;
        if (ca != null) ca.Cancel = true;
        }
      }


    private void OnOptionsClicked(object sender, ExecutedRoutedEventArgs e)
      {
      var options = new OptionsWindow { Owner = this };
      options.ShowDialog();
      }


    private void OnExportClicked(object sender, RoutedEventArgs e)
      {
      ComponentItem item = this.ComponentList.SelectedItem as ComponentItem;
      if (item == null) return;

      var sfd = new SaveFileDialog { };
      // The default file name is the file-name part of the item's friendly name plus a guessed
      // extension; for example a JSON component named "Frame Metadata" becomes "Frame
      // Metadata.json".
      sfd.FileName = System.IO.Path.GetFileName(item.FriendlyName) + this.GuessExtension(null, item);
      sfd.Filter = "All files|*.*";

      if (sfd.ShowDialog(this) == true)
        {
        this.PushStatus("Exporting...", true);
        try
          {
          File.WriteAllBytes(sfd.FileName, item.Component.Data);
          }
        catch (Exception x)
          {
          MessageBox.Show(this, x.Message, "LYTRO™ Compatible Viewer", MessageBoxButton.OK, MessageBoxImage.Hand);
          }
        this.PopStatus();
        }
      }

    private void OnExportAllClicked(object sender, RoutedEventArgs e)
      {
      var ofd = new System.Windows.Forms.FolderBrowserDialog { Description = "Choose a folder to export the components to:", ShowNewFolderButton = true };
      if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
        this.PushStatus("Exporting...", true);
        string target = ofd.SelectedPath;

        bool aborted = false;
        foreach (ComponentItem item in this.ComponentList.Items)
          {
          // Components of type 'P' are not exported.
          if (item.Component.ComponentType == 'P') continue;

          this.PushStatus("Exporting " + item.FriendlyName + "...", true);

          string targetPath;

          for (; ; )
            {
            try
              {
              // Colons are stripped from the friendly name; a name ending in a separator has no
              // file name part, so the component reference is used as the file name inside that
              // folder.
              targetPath = Path.Combine(target, item.FriendlyName.Replace(":", ""));
              if (string.IsNullOrEmpty(Path.GetFileName(targetPath))) targetPath = Path.Combine(targetPath, item.Component.Reference);

              // Names containing ".." or rooted paths could resolve outside the chosen folder;
              // such items raise an error that goes through the Abort/Retry/Ignore prompt.
              if (!IsInsideFolder(target, targetPath))
                throw new InvalidOperationException("The component name points outside the export folder: " + item.FriendlyName);

              string targetFolder = Path.GetDirectoryName(targetPath);
              if (!Directory.Exists(targetFolder)) Directory.CreateDirectory(targetFolder);

              var extension = this.GuessExtension(targetPath, item);
              // For example "Prerendered λ = 1.50" has the extension ".50", which differs from the
              // sniffed ".jpg", so the file becomes "Prerendered λ = 1.50.jpg".
              if (Path.GetExtension(targetPath) != extension) targetPath += extension;

              // Existing files are never overwritten: "Depth Lookup Table.bin" becomes "Depth
              // Lookup Table.1.bin", then ".2.bin", always numbered from the unmodified base path.
              int i = 0;
              string basePath = targetPath;
              while (File.Exists(targetPath)) targetPath = Path.Combine(Path.GetDirectoryName(basePath), Path.GetFileNameWithoutExtension(basePath) + "." + (++i) + Path.GetExtension(basePath));

              File.WriteAllBytes(targetPath, item.Component.Data);
              break;
              }
            catch (Exception x)
              {
              var result = System.Windows.Forms.MessageBox.Show(x.Message, "Export component error", System.Windows.Forms.MessageBoxButtons.AbortRetryIgnore, System.Windows.Forms.MessageBoxIcon.Error);
              // Retry recomputes the whole target path and tries again, Ignore skips this item,
              // and Abort also stops the remaining items after this item's status is popped.
              if (result == System.Windows.Forms.DialogResult.Retry) continue;
              if (result == System.Windows.Forms.DialogResult.Abort) aborted = true;
              break;
              }
            }

          this.PopStatus();
          if (aborted) break;
          }

        this.PopStatus();
        }
      }

    /// <summary>
    /// The separator is appended to the root so a sibling such as "C:\out2" does not count as
    /// inside "C:\out"; GetFullPath resolves ".." segments before the case-insensitive prefix test.
    /// </summary>
    private static bool IsInsideFolder(string folder, string path)
      {
      string root = Path.GetFullPath(folder);
      if (!root.EndsWith(Path.DirectorySeparatorChar.ToString())) root += Path.DirectorySeparatorChar;
      return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
      }

    /// <summary>
    /// An extension already present in the friendly name is kept, except for names beginning with
    /// "Prerendered", whose numeric values look like extensions; otherwise the content decides,
    /// with ".bin" as the fallback.
    /// </summary>
    private string GuessExtension(string targetPath, ComponentItem item)
      {
      var extension = Path.GetExtension(item.FriendlyName);
      if (extension.Length > 0 && !item.FriendlyName.StartsWith("Prerendered")) return extension;

      if (this.IsJson(item.Component.Data)) return ".json";
      if (this.IsJfif(item.Component.Data)) return ".jpg";
      if (this.IsH264(item.Component.Data)) return ".h264";
      return ".bin";
      }

    private bool IsJson(byte[] data)
      {
      if (data == null || data.Length < 1) return false;
      // Only the first byte is inspected, so any data starting with '{' counts as JSON.
      return data[0] == '{';
      }

    private bool IsJfif(byte[] data)
      {
      if (data == null || data.Length < 4) return false;
      // Tests for the JPEG start-of-image marker FF D8 followed by the next marker's FF byte.
      return data[0] == 0xFF && data[1] == 0xD8 && data[2] == 0xFF;
      }

    private bool IsH264(byte[] data)
      {
      if (data == null || data.Length < 5) return false;
      // Tests for the four-byte H.264 Annex B start code 00 00 00 01.
      return data[0] == 0 && data[1] == 0 && data[2] == 0 && data[3] == 1;
      }


    /// <summary>
    /// Every PushStatus must be matched by one PopStatus; the pushed text and busy cursor stay
    /// visible until then or until a nested push replaces them.
    /// </summary>
    private void PushStatus(string status, bool busy)
      {
      this._statusStack.Push(new Tuple<string, bool>(status, busy));
      this.SetStatus(status, busy);
      }

    private void SetStatus(string status, bool busy)
      {
      // The status and cursor are updated here only when InvokeSafely returns true for this call.
      if (Dispatcher.InvokeSafely(MethodInfo.GetCurrentMethod(), this, status, busy))
        {
        this.Status.Text = status;
        if (busy) this.Cursor = Cursors.Wait;
        else this.ClearValue(Window.CursorProperty);
        }
      }

    private void PopStatus()
      {
      this._statusStack.Pop();
      // With the stack empty, the idle status shows the current file path, or "Ready." before any
      // file is opened.
      if (this._statusStack.Count < 1) this.SetStatus(this._path ?? "Ready.", false);
      else
        {
        var state = this._statusStack.Peek();
        this.SetStatus(state.Item1, state.Item2);
        }
      }


    /// <summary>
    /// Each entry holds a status text and whether the wait cursor is shown; popping an empty stack
    /// throws, so pushes and pops must pair.
    /// </summary>
    private Stack<Tuple<string, bool>> _statusStack = new Stack<Tuple<string, bool>>();

    private ELTADEX.Optics.LightField.Lytro.IO.LightFieldPackage _package;
    private string _path;

    private void AlwaysCanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
      // Marks the command as always available regardless of window state.
      e.CanExecute = true;
      }
    }
  }
