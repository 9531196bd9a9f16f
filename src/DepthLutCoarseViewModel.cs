/*
 * Shows a coarse depth lookup table as a Rows by Columns grid of editable float entries, kept in
 * step with a light-field package. Loading sizes the grid from refocus-stack metadata, or from a
 * square guess on the data length, then a background Initialize reads four-byte values, decodes
 * refocus images keyed by lambda and registers dependencies whose invalidation re-runs it. Every
 * value change passes through DepthLutEntry.OnValueChanged, which records an undo hint, updates
 * the depth range and repaints that cell. Save writes the entries back in row-major order; a
 * context menu and drag-and-drop offer more ways to set values.
 */
namespace BrameTix.TheViewer
{
	using Microsoft.Win32;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Threading;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;
	using System.Windows.Input;
	using System.Windows.Media;
	using System.Windows.Media.Imaging;
	using System.Windows.Threading;
	using ELTADEX.DravaRel.Windows.Threading;
	using ELTADEX.Optics.LightField.Lytro.IO;
	using ELTADEX.Optics.LightField.Lytro.Metadata;
	using ELTADEX.Optics.LightField.Lytro.Metadata.Json;
	using LytroCompatibleViewer;

	using JsonMaster = ELTADEX.Optics.LightField.Lytro.Metadata.Json.Master;

	public class DepthLutCoarseViewModel : ComponentViewModel
	{
		/// <summary>
		/// Decoded refocus images keyed by lambda; stays null until a package with a refocus stack
		/// is loaded, which turns off image brushes and the depth choices in the menu.
		/// </summary>
		private StackedImageCollection _images;
		/// <summary>
		/// Grid entries in row-major order, so the cell at row r and column c sits at index r *
		/// Columns + c; loading replaces the whole collection with one sized Rows * Columns.
		/// </summary>
		private ObservableCollection<DepthLutEntry> _data;

		/// <summary>
		/// Dependency on the table's own data component; Initialize swaps it when a different
		/// component arrives, and its invalidation reloads only the values.
		/// </summary>
		private ComponentDependency _dataDependency;
		/// <summary>
		/// Dependency on the package metadata and the image dependencies below; when one of these
		/// is invalidated, Initialize runs again with the matching package and stack.
		/// </summary>
		private LookupTableDependency _tableDependency;
		private StackedFocusImagesDependency _stackDependency;
		private ComponentDependency _blockDependency;

		/// <summary>
		/// Suppresses the value change handling when loading initial values.
		/// </summary>
		private bool _loading;

		/// <summary>
		/// Whether to do save on close.
		/// </summary>
		private bool _wasChanged;

		public DepthLutCoarseViewModel()
		{
			_data = new ObservableCollection<DepthLutEntry>();
		}

		#region Properties

		/// <summary>
		/// Read-only to bindings: only this class holds the keys, so the range can change only
		/// through InvalidateData, InvalidateMinimum and InvalidateMaximum.
		/// </summary>
		public static readonly DependencyPropertyKey MinimumDepthPropertyKey = DependencyProperty.RegisterReadOnly("MinimumDepth", typeof(System.Single), typeof(DepthLutCoarseViewModel), new PropertyMetadata());
		public static readonly DependencyPropertyKey MaximumDepthPropertyKey = DependencyProperty.RegisterReadOnly("MaximumDepth", typeof(System.Single), typeof(DepthLutCoarseViewModel), new PropertyMetadata());

		public static readonly DependencyProperty MinimumDepthProperty = MinimumDepthPropertyKey.DependencyProperty;
		public static readonly DependencyProperty MaximumDepthProperty = MaximumDepthPropertyKey.DependencyProperty;

		public System.Single MaximumDepth
		{
			get { return (System.Single)GetValue(MaximumDepthProperty); }
			private set { SetValue(MaximumDepthPropertyKey, value); }
		}

		public System.Single MinimumDepth
		{
			get { return (System.Single)GetValue(MinimumDepthProperty); }
			private set { SetValue(MinimumDepthPropertyKey, value); }
		}

		public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register("Columns", typeof(System.Int32), typeof(DepthLutCoarseViewModel), new PropertyMetadata(0));
		public static readonly DependencyProperty RowsProperty = DependencyProperty.Register("Rows", typeof(System.Int32), typeof(DepthLutCoarseViewModel), new PropertyMetadata(0));

		public System.Int32 Rows
		{
			get { return (System.Int32)GetValue(RowsProperty); }
			set { SetValue(RowsProperty, value); }
		}

		public System.Int32 Columns
		{
			get { return (System.Int32)GetValue(ColumnsProperty); }
			set { SetValue(ColumnsProperty, value); }
		}

		public ObservableCollection<DepthLutEntry> Data { get { return _data; } }

		#endregion

		#region Invalidation methods

		/// <summary>
		/// Recomputes the depth range with a full scan and repaints every cell; an empty table
		/// resets both limits to their defaults and leaves the brushes alone.
		/// </summary>
		private void InvalidateData()
		{
			if (!this.Dispatcher.InvokeSafely(MethodInfo.GetCurrentMethod(), this)) return;

			if (_data.Count < 1)
			{
				ClearValue(MinimumDepthPropertyKey);
				ClearValue(MaximumDepthPropertyKey);
				return;
			}

			var minimum = float.MaxValue;
			var maximum = float.MinValue;

			foreach (var item in _data)
			{
				if (item.Value < minimum) minimum = item.Value;
				if (item.Value > maximum) maximum = item.Value;
			}

			this.MinimumDepth = minimum;
			this.MaximumDepth = maximum;

			InvalidateBrushes();
		}

		/// <summary>
		/// Finds the largest value, starting from the suggested seed, and repaints only when the
		/// maximum moved. OnValueChanged passes the new value as seed, and the edited entry already
		/// holds it, so a scan covers it anyway.
		/// </summary>
		private void InvalidateMaximum(float suggestedOne = float.MinValue)
		{
			for (int i = 0; i < _data.Count; i++)
			{
				if (_data[i].Value > suggestedOne) suggestedOne = _data[i].Value;
			}

			if (this.MaximumDepth != suggestedOne)
			{
				this.MaximumDepth = suggestedOne;
				InvalidateBrushes();
			}
		}

		/// <summary>
		/// Mirror of InvalidateMaximum for the lower limit, seeded with float.MaxValue by default
		/// so any entry can replace it.
		/// </summary>
		private void InvalidateMinimum(float suggestedOne = float.MaxValue)
		{
			for (int i = 0; i < _data.Count; i++)
			{
				if (_data[i].Value < suggestedOne) suggestedOne = _data[i].Value;
			}

			if (this.MinimumDepth != suggestedOne)
			{
				this.MinimumDepth = suggestedOne;
				InvalidateBrushes();
			}
		}

		#endregion

		#region Loading

		/// <summary>
		/// Used when no refocus-stack metadata exist: the grid size can only be guessed from the
		/// byte length, and a non-square table ends the load with an error reported through
		/// Progress rather than thrown.
		/// </summary>
		public void Load(LightFieldComponent component)
		{
			if (component == null) throw new ArgumentNullException("component");

			// guess the optimal dimensions in case the metadata are not available
			int width, height;
			if (!GuessWidthAndHeight(component, out width, out height))
			{
				this.Progress.DoneWithError(new ArgumentException("Metadata are not available and the lookup table dimensions could not be guessed."));
				return;
			}

			// bind to the guessed width and height
			this.Columns = width;
			this.Rows = height;
			// Entries are created before the background read so that LoadLut has cells to fill;
			// each entry keeps a reference back to this view for its change handling.
			_data = new ObservableCollection<DepthLutEntry>(Enumerable.Range(0, this.Rows * this.Columns).Select(i => new DepthLutEntry(this)));

			// finally, load the data...
			this.RunAsyncCatched(new ParameterizedThreadStart(Initialize), component, null, null);
		}

		/// <summary>
		/// The table dependency is created before the metadata check, so it exists even when only
		/// the raw data can be loaded; a refocus stack in the master metadata selects the richer
		/// path.
		/// </summary>
		public override void Load(LightFieldComponent component, LightFieldPackage package)
		{
			if (component == null) throw new ArgumentNullException("component");

			// load the component as a whole...
			_tableDependency = new LookupTableDependency(this, package);

			var master = ComponentViewModel.LoadMaster(package);
			if (master != null && master.Picture != null)
			{
				var picture = new PictureMetadata(master.Picture);
				var stack = picture.RefocusStack;

				// if possible, load the rest...
				if (stack != null)
				{
					Load(component, package, stack);
					return;
				}
			}

			// otherwise load just the data component...
			Load(component);
		}

		/// <summary>
		/// Throws when the metadata carry no table or use a representation other than one float per
		/// pixel, which is the only layout LoadLut and Save handle.
		/// </summary>
		private void Load(LightFieldComponent lutComponent, LightFieldPackage package, RefocusStackAcceleration stack)
		{
			// attempt to load the lookup table metadata
			var table = stack.LookupTable;
			if (table == null) throw new ArgumentException("Provided metadata does not contain the lookup table.");

			// bind to the table dimensions
			this.Columns = table.Width;
			this.Rows = table.Height;

			// fail on representation mismatch
			if (table.Representation != RefocusStackLookupTableRepresentation.SingleFloatPerPixel)
				throw new NotSupportedException("Unsupported representation of the lookup table.");

			// create the entries of the lookup table
			_data = new ObservableCollection<DepthLutEntry>(Enumerable.Range(0, this.Rows * this.Columns).Select(i => new DepthLutEntry(this)));

			// ok, load the rest...
			this.RunAsyncCatched(new ParameterizedThreadStart(Initialize), lutComponent, package, stack);
		}

		/// <summary>
		/// Runs off the UI thread; args carries the component, package and stack in that order, and
		/// a null component or a null package or stack skips that part, which is how dependency
		/// invalidation reloads only what changed.
		/// </summary>
		private void Initialize(object args)
		{
			var component = base.Arg<LightFieldComponent>(args, 0);
			var package = base.Arg<LightFieldPackage>(args, 1);
			var stack = base.Arg<RefocusStackAcceleration>(args, 2);

			// register the component dependency if not registered already...
			if (component != null && _dataDependency != null && !object.ReferenceEquals(_dataDependency.Component, component))
			{
				_dataDependency = this.RemoveDependency(_dataDependency);
			}
			if (component != null)
			{
				LoadLut(component);
				if (_dataDependency == null) _dataDependency = this.AddDependency(component);
			}

			// register additional dependencies if metadata are available...
			if (package != null && stack != null)
			{
				LoadRefocusImages(package, stack);
				if (_tableDependency != null) this.AddDependency(_tableDependency);
				if (_stackDependency == null) _stackDependency = this.AddDependency(new StackedFocusImagesDependency(this, package));
			}

			// invalidate the data to reflect the changes
			this.Progress.StartWork("Updating...", 0);
			InvalidateData();

			// finally, the component is clean...
			_wasChanged = false;
			// Values and images just loaded count as unchanged: no pending save and no undo back
			// into the previous data.
			this.ClearUndoHints();
			this.Progress.Done();
		}

		/// <summary>
		/// Handles separate images first and a block of images second; when both exist, the block
		/// replaces the image collection the first call built.
		/// </summary>
		private void LoadRefocusImages(LightFieldPackage package, RefocusStackAcceleration stack)
		{
			if (stack != null)
			{
				// load plenoptic images first...
				if (stack.HasImages)
				{
					LoadRefocusImages(package, stack.Images);
				}

				// load block images second...
				if (stack.HasBlockImages)
				{
					LoadRefocusImages(package, stack.BlockImages);
				}
			}
		}

		/// <summary>
		/// Old per-image dependencies are cleared first so repeated loads don't pile up. Once
		/// Progress.SetProgress returns false, the loop keeps counting but decodes no more images.
		/// </summary>
		private void LoadRefocusImages(LightFieldPackage package, RefocusStackAcceleration.ImageCollection images)
		{
			if (images == null || images.Count < 1) return;
			this.Progress.StartWork("Decoding images...", images.Count);

			ClearDependencies<StackedFocusImageDependency>();
			_images = new StackedImageCollection(images.Count);

			for (int i = 0; i < images.Count; i++)
			{
				if (this.Progress.SetProgress(i + 1))
				{
					var imageDescriptor = images[i];
					var imageComponent = package.GetComponent(imageDescriptor.Reference).FirstOrDefault();

					if (imageComponent != null)
					{
						AddDependency(new StackedFocusImageDependency(this, imageComponent, imageDescriptor.Lambda));
						// Bitmaps are created and frozen on the UI thread, and freezing lets the
						// brushes built later share them across threads.
						RunOnUI(() =>
						{
							var decoder = BitmapDecoder.Create(new MemoryStream(imageComponent.Data), BitmapCreateOptions.DelayCreation, BitmapCacheOption.Default);
							_images[imageDescriptor.Lambda] = decoder.Frames.FirstOrDefault();
							_images[imageDescriptor.Lambda].Freeze();
						});
					}
				}
			}
		}

		/// <summary>
		/// Decodes a single component that holds all layers as a stream of frames; frame number n
		/// is stored under the lambda of the n-th descriptor.
		/// </summary>
		private void LoadRefocusImages(LightFieldPackage package, RefocusStackAcceleration.BlockImageCollection images)
		{
			if (images == null || images.Count < 1) return;
			this.Progress.StartWork("Decoding block of images...", images.Count);

			var component = package.GetComponent(images.Reference).FirstOrDefault();
			if (component == null) return;

			// register for the dependency
			RemoveDependency(_blockDependency);
			AddDependency(_blockDependency = new ComponentDependency(this, component));

			// decode the images...
			_images = new StackedImageCollection(images.Count);
			int index = 0;

			var decoder = new BlockImageDecoder();
			// Called once per decoded frame; its return value, the result of SetProgress, goes
			// back to the decoder. Converting to Pbgra32 gives every layer one pixel format, and
			// the index guard drops frames beyond the descriptor count.
			decoder.BlockImageDecoded += (width, height, format, palette, data, stride) =>
			{
				RunOnUI(() =>
				{
					var bitmap = BitmapSource.Create(width, height, 96, 96, format, palette, data, stride);
					bitmap = new FormatConvertedBitmap(bitmap, PixelFormats.Pbgra32, null, 0);
					bitmap.Freeze();
					if (index < images.Count) _images[images[index].Lambda] = bitmap;
				});

				return this.Progress.SetProgress(++index);
			};

			// A decoder failure is reported through Progress as unsupported rather than thrown, so
			// the values stay usable without images.
			try
			{
				decoder.Decode(component.Data);
			}
			catch (Exception ex)
			{
				this.Progress.DoneWithError(
					new NotSupportedException("The H.264 decoder is not available on this system or is not compatible with the viewer: " + ex.Message, ex));
			}
		}

		/// <summary>
		/// Reads four-byte floats while at least four bytes remain, so trailing bytes are ignored:
		/// with a length of 10 and four bytes per read, values come from positions 0 and 4.
		/// </summary>
		private void LoadLut(LightFieldComponent component)
		{
			// load the raw data...
			this.Progress.StartWork("Reading lookup table...", component.Length);
			var temporary = new List<float>(_data.Count);
			using (var reader = new ComponentReader(component))
			{
				for (; reader.Position <= reader.Length - 4; )
				{
					if (this.Progress.SetProgress(reader.Position)) temporary.Add(reader.ReadSingle()); else break;
				}
			}

			// transfer the data...
			RunOnUI(() =>
			{
				// While _loading is set, OnValueChanged ignores these assignments, so loading
				// records no undo hints and marks nothing changed. Extra values beyond the grid
				// are dropped and missing ones leave cells at their current value.
				_loading = true;
				var count = Math.Min(temporary.Count, _data.Count);
				for (int i = 0; i < count; i++) _data[i].Value = temporary[i];
				_loading = false;
			});
		}

		/// <summary>
		/// Value brushes come first, then image brushes; a null index repaints every cell,
		/// otherwise only that one.
		/// </summary>
		private void InvalidateBrushes(int? index = null)
		{
			PrepareValueBrushes(index);
			PrepareImageBrushes(index);
		}

		private void PrepareValueBrushes(int? index = null)
		{
			if (!this.Dispatcher.InvokeSafely(MethodInfo.GetCurrentMethod(), this, index)) return;

			// A zero or negative span means all values are equal or the range is unset, and the
			// grey scale would divide by it, so default brushes are restored instead.
			var scale = MaximumDepth - MinimumDepth;
			if (scale <= 0)
			{
				PrepareDefaultBrushes(index);
				return;
			}

			if (index != null)
			{
				PrepareValueBrush(scale, index.Value);
			}
			else
			{
				for (int i = 0; i < _data.Count; i++) PrepareValueBrush(scale, i);
			}
		}

		/// <summary>
		/// Maps the value linearly into 0..1 across the range and pairs an inverted grey background
		/// with matching text. Example: min 1, max 5, value 2 gives (2 - 1) / 4 = 0.25, a 0.75 grey
		/// background and 0.25 grey text; the minimum gets white with black text.
		/// </summary>
		private void PrepareValueBrush(float scale, int i)
		{
			var entry = _data[i];
			var value = (entry.Value - MinimumDepth) / scale;
			entry.Background = new SolidColorBrush(Color.FromScRgb(1, 1 - value, 1 - value, 1 - value));
			entry.Foreground = new SolidColorBrush(Color.FromScRgb(1, value, value, value));
		}

		private void PrepareImageBrushes(int? index = null)
		{
			if (_images == null || _images.Count < 1) return;
			if (!this.Dispatcher.InvokeSafely(MethodInfo.GetCurrentMethod(), this)) return;

			if (index != null)
			{
				// Turns the flat index into row and column: with 20 columns, index 47 is row 2,
				// column 7.
				PrepareImageBrush(index.Value / Columns, index.Value % Columns);
			}
			else
			{
				for (int r = 0; r < Rows; r++)
				{
					for (int c = 0; c < Columns; c++) PrepareImageBrush(r, c);
				}
			}
		}

		/// <summary>
		/// Takes the layer whose lambda lies nearest the entry's value and crops the tile under
		/// this cell. Example: a 400x300 bitmap on a 20 by 15 grid gives 20x20 tiles, so row 2,
		/// column 7 crops (140, 40, 20, 20).
		/// </summary>
		private void PrepareImageBrush(int r, int c)
		{
			var entry = _data[r * Columns + c];
			var bitmap = _images.GetNearestValue(entry.Value);
			RunOnUI(() =>
			{
				var w = bitmap.PixelWidth / Columns;
				var h = bitmap.PixelHeight / Rows;
				var sourceRect = new Int32Rect(c * w, r * h, w, h);
				entry.ImageBackground = new ImageBrush(new CroppedBitmap(bitmap, sourceRect));
				entry.ImageForeground = null;
			});
		}

		/// <summary>
		/// Clearing the local values brings back the registered system-colour defaults of
		/// Background and Foreground.
		/// </summary>
		private void PrepareDefaultBrushes(int? index = null)
		{
			if (index != null)
			{
				_data[index.Value].ClearValue(DepthLutEntry.BackgroundProperty);
				_data[index.Value].ClearValue(DepthLutEntry.ForegroundProperty);
			}
			else
			{
				foreach (var entry in _data)
				{
					entry.ClearValue(DepthLutEntry.BackgroundProperty);
					entry.ClearValue(DepthLutEntry.ForegroundProperty);
				}
			}
		}

		#endregion

		#region Wiring

		/// <summary>
		/// Each entry takes four bytes, and only a perfect square counts as a guess. Example: 1600
		/// bytes give 400 entries and a 20 by 20 grid; 1200 bytes give 300, whose integer root 17
		/// squares to 289, so the result is a 300 by 1 row and false.
		/// </summary>
		private bool GuessWidthAndHeight(LightFieldComponent component, out int width, out int height)
		{
			var length = component.Length / 4; // coarse = 4 bytes per entry
			var square = (int)Math.Sqrt(length);
			if (square * square == length)
			{
				width = height = square;
				return true;
			}
			else
			{
				width = length;
				height = 1;
				return false;
			}
		}

		#endregion

		#region Invalidation

		/// <summary>
		/// Matches the invalidated dependency by reference to decide what to reload: the data
		/// dependency rereads only the values, the metadata ones reload images, and a single image
		/// dependency re-decodes just that layer and repaints.
		/// </summary>
		public override void OnDependencyInvalidated(ComponentDependency dependency)
		{
			if (object.ReferenceEquals(dependency, _dataDependency))
			{
				RunAsyncCatched(new ParameterizedThreadStart(Initialize), dependency.Component, null, null);
			}
			else if (object.ReferenceEquals(dependency, _tableDependency))
			{
				RunAsyncCatched(new ParameterizedThreadStart(Initialize), null, _tableDependency.Package, _tableDependency.Stack);
			}
			else if (object.ReferenceEquals(dependency, _stackDependency))
			{
				RunAsyncCatched(new ParameterizedThreadStart(Initialize), null, _stackDependency.Package, _stackDependency.Stack);
			}
			else if (object.ReferenceEquals(dependency, _blockDependency))
			{
				RunAsyncCatched(new ParameterizedThreadStart(Initialize), null, _stackDependency.Package, _stackDependency.Stack);
			}
			else if (dependency is StackedFocusImageDependency)
			{
				var iDependency = (StackedFocusImageDependency)dependency;
				RunOnUI(() =>
				{
					var decoder = BitmapDecoder.Create(new MemoryStream(iDependency.Component.Data), BitmapCreateOptions.DelayCreation, BitmapCacheOption.Default);
					_images[iDependency.Lambda] = decoder.Frames.FirstOrDefault();
					_images[iDependency.Lambda].Freeze();
					InvalidateBrushes();
				});
			}
		}

		#endregion

		#region Saving

		/// <summary>
		/// True only after an edit made through an entry since the last load or save.
		/// </summary>
		public override bool IsSavePending
		{
			get
			{
				return _wasChanged;
			}
		}

		/// <summary>
		/// Writes each value as a four-byte float in row-major order, so 400 entries make 1600
		/// bytes, the same layout LoadLut reads.
		/// </summary>
		public override void Save(LightFieldComponent component, LightFieldPackage package)
		{
			this.Progress.StartWork("Saving...", 0);
			var stream = new MemoryStream(_data.Count * 4); // coarse = 4 bytes...
			using (var writer = new BinaryWriter(stream))
			{
				for (int i = 0; i < _data.Count; i++)
				{
					writer.Write(_data[i].Value);
				}
			}
			component.Data = stream.ToArray();
			this.Progress.Done();

			// if the changes were done through the user interface, call for the rest...
			if (_wasChanged)
			{
				// for sure it is not it anymore...
				_wasChanged = false;
				// Done only for edits made in this view, so that other views of the component can
				// react; a save without edits doesn't trigger it.
				InvalidateComponent(component);
			}
		}

		#endregion

		#region Entry value editing

		/// <summary>
		/// One grid cell: a depth value plus the brushes that paint it, and IsActive, which is set
		/// while the cell's menu is open or it is being dragged.
		/// </summary>
		public class DepthLutEntry : DependencyObject
		{
			private DepthLutCoarseViewModel _view;

			public DepthLutEntry(DepthLutCoarseViewModel view)
			{
				_view = view;
			}

			#region Properties (only bindable dependency properties)

			/// <summary>
			/// Every Value change, whether from binding, menu, drop or undo, goes through
			/// OnValueChanged.
			/// </summary>
			public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(float), typeof(DepthLutEntry), new PropertyMetadata(OnValueChanged));
			public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register("IsActive", typeof(bool), typeof(DepthLutEntry), new PropertyMetadata(false));

			public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register("Foreground", typeof(Brush), typeof(DepthLutEntry), new PropertyMetadata(SystemColors.ControlTextBrush));
			public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(DepthLutEntry), new PropertyMetadata(SystemColors.ControlBrush));

			public static readonly DependencyProperty ImageForegroundProperty = DependencyProperty.Register("ImageForeground", typeof(Brush), typeof(DepthLutEntry), new PropertyMetadata(SystemColors.ControlTextBrush));
			public static readonly DependencyProperty ImageBackgroundProperty = DependencyProperty.Register("ImageBackground", typeof(Brush), typeof(DepthLutEntry), new PropertyMetadata(SystemColors.ControlBrush));

			public Brush Foreground
			{
				get { return (Brush)GetValue(ForegroundProperty); }
				set { SetValue(ForegroundProperty, value); }
			}

			public Brush Background
			{
				get { return (Brush)GetValue(BackgroundProperty); }
				set { SetValue(BackgroundProperty, value); }
			}

			public Brush ImageForeground
			{
				get { return (Brush)GetValue(ImageForegroundProperty); }
				set { SetValue(ImageForegroundProperty, value); }
			}

			public Brush ImageBackground
			{
				get { return (Brush)GetValue(ImageBackgroundProperty); }
				set { SetValue(ImageBackgroundProperty, value); }
			}

			public float Value
			{
				get { return (float)GetValue(ValueProperty); }
				set { SetValue(ValueProperty, value); }
			}

			public bool IsActive
			{
				get { return (bool)GetValue(IsActiveProperty); }
				set { SetValue(IsActiveProperty, value); }
			}

			#endregion

			/// <summary>
			/// Skipped while the owner is loading. Otherwise it marks the view changed, stores the
			/// entry with its old value for undo, and updates a limit only when needed: with max 5,
			/// raising a cell to 7 sets max to 7, and lowering the cell that held 5 to 3 rescans
			/// for the new maximum.
			/// </summary>
			private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
			{
				var entry = (DepthLutEntry)d;
				var view = entry._view;

				if (view._loading) return;

				view._wasChanged = true;
				view.SaveUndoHint(Tuple.Create(entry, (float)e.OldValue));

				if ((float)e.OldValue == view.MaximumDepth || (float)e.NewValue > view.MaximumDepth) view.InvalidateMaximum((float)e.NewValue);
				if ((float)e.OldValue == view.MinimumDepth || (float)e.NewValue < view.MinimumDepth) view.InvalidateMinimum((float)e.NewValue);

				// IndexOf gives the cell's position so only that cell's brushes are rebuilt.
				view.InvalidateBrushes(view._data.IndexOf(entry));
			}
		}

		#endregion

		#region Context action

		/// <summary>
		/// The menu is rebuilt on every opening for the cell under the pointer, and that cell stays
		/// highlighted until the menu closes.
		/// </summary>
		public override void OnViewContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			var menu = default(ContextMenu);
			var entry = GetContextMenuParent(e, out menu) as DepthLutEntry;
			if (entry == null) return;

			entry.IsActive = true;
			PrepareMenu(menu, entry);
		}

		public override void OnViewContextMenuClosing(object sender, ContextMenuEventArgs e)
		{
			var entry = GetContextMenuParent(e) as DepthLutEntry;
			if (entry == null) return;

			entry.IsActive = false;
		}

		/// <summary>
		/// A Tag holds the depth of a chosen image layer and sets it directly; with no Tag, the
		/// manual editor opens with the current value, the images and the cell's normalized
		/// rectangle.
		/// </summary>
		private void OnViewContextMenuClick(object sender, RoutedEventArgs e)
		{
			var element = sender as MenuItem;
			if (element == null) return;

			var entry = element.DataContext as DepthLutEntry;
			if (entry == null) return;

			if (element.Tag != null) // one of predefined values...
			{
				// The Tag holds a boxed double, so it is unboxed as double before narrowing to
				// float.
				entry.Value = (float)(double)element.Tag;
			}
			else // manual value...
			{
				var index = _data.IndexOf(entry);
				var editor = new ManualDepthValue();
				editor.Owner = Application.Current.MainWindow;
				// ShowDialog returns a nullable bool; comparing with true treats a null result as
				// a cancel.
				if (true == editor.ShowDialog(entry.Value, _images, GetRect(index)))
				{
					entry.Value = (float)editor.Value;
				}
			}
		}

		/// <summary>
		/// Builds the edit item, then, when images exist, one item per layer with the cell's crop
		/// and its depth label, checking the layer nearest the current value, and ends with Undo.
		/// </summary>
		private void PrepareMenu(ContextMenu menu, DepthLutEntry entry)
		{
			var editMenuItem = new MenuItem();
			editMenuItem.Header = "Edit the _value...";
			editMenuItem.Click += OnViewContextMenuClick;
			editMenuItem.DataContext = entry;

			menu.Items.Clear();
			menu.Items.Add(editMenuItem);
			menu.Items.Add(new Separator());

			if (_images != null)
			{
				var index = _data.IndexOf(entry);
				double? top, left, right, bottom;
				ResolveNeighborhood(index, out top, out left, out right, out bottom);

				foreach (var image in _images)
				{
					var depth = image.Key;
					var bitmap = image.Value;
					var panel = new StackPanel() { Orientation = Orientation.Horizontal };
					var rect = GetInt32Rect(index, bitmap);
					panel.Children.Add(new Image() { Source = new CroppedBitmap(image.Value, rect), MaxHeight = 100, VerticalAlignment = VerticalAlignment.Center });
					panel.Children.Add(new Label() { Content = PrepareMenuText(depth, top, left, right, bottom), Padding = new Thickness(10, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center });

					var menuItem = new MenuItem();
					menuItem.IsChecked = (depth == _images.GetNearestKey(entry.Value));
					menuItem.Header = panel;
					menuItem.Height = rect.Height;
					menuItem.Click += OnViewContextMenuClick;
					menuItem.DataContext = entry;
					menuItem.Tag = depth;
					menu.Items.Add(menuItem);
				}
			}

			menu.Items.Add(new Separator());
			menu.Items.Add(new MenuItem() { Command = ApplicationCommands.Undo });
		}

		/// <summary>
		/// Lists the neighbours whose nearest layer equals this depth; the underscore makes the
		/// first one an access key. Example: depth 1.5 matching top and right gives "1.5000 (_top,
		/// right)".
		/// </summary>
		private string PrepareMenuText(double depth, double? top, double? left, double? right, double? bottom)
		{
			var collected = new List<string>(4);
			if (depth == top.GetValueOrDefault() && top != null) collected.Add("top");
			if (depth == left.GetValueOrDefault() && left != null) collected.Add("left");
			if (depth == right.GetValueOrDefault() && right != null) collected.Add("right");
			if (depth == bottom.GetValueOrDefault() && bottom != null) collected.Add("bottom");

			return collected.Count < 1 ? depth.ToString("F4") : string.Format("{0:F4} (_{1})", depth, string.Join(", ", collected));
		}

		/// <summary>
		/// Neighbours off the grid stay null. Example: with 20 columns, index 47 is row 2, column
		/// 7, and its neighbours are indices 27, 46, 48 and 67.
		/// </summary>
		private void ResolveNeighborhood(int index, out double? top, out double? left, out double? right, out double? bottom)
		{
			int column;
			int row = Math.DivRem(index, this.Columns, out column);

			top = null;
			left = null;
			right = null;
			bottom = null;

			if (row > 0) top = _images.GetNearestKey(_data[(row - 1) * this.Columns + column].Value);
			if (column > 0) left = _images.GetNearestKey(_data[row * this.Columns + (column - 1)].Value);
			if (column < this.Columns - 1) right = _images.GetNearestKey(_data[row * this.Columns + (column + 1)].Value);
			if (row < this.Rows - 1) bottom = _images.GetNearestKey(_data[(row + 1) * this.Columns + column].Value);
		}

		/// <summary>
		/// Pixel tile for a cell, in the same integer division as PrepareImageBrush, so any
		/// remainder pixels at the right and bottom fall outside every tile.
		/// </summary>
		private Int32Rect GetInt32Rect(int index, BitmapSource bitmap)
		{
			int column;
			int row = Math.DivRem(index, this.Columns, out column);

			int w = bitmap.PixelWidth / this.Columns;
			int h = bitmap.PixelHeight / this.Rows;

			return new Int32Rect(column * w, row * h, w, h);
		}

		/// <summary>
		/// Same cell in normalized coordinates: with 20 columns and 10 rows, index 47 gives (0.35,
		/// 0.4, 0.05, 0.1).
		/// </summary>
		private Rect GetRect(int index)
		{
			int column;
			int row = Math.DivRem(index, this.Columns, out column);

			return new Rect((double)column / Columns, (double)row / Rows, 1.0 / Columns, 1.0 / Rows);
		}

		#endregion

		#region Undo hints

		/// <summary>
		/// Restoring the value goes through OnValueChanged again, so the view is marked changed and
		/// the cell repainted like any edit.
		/// </summary>
		protected override void OnUndoRequested(object undoHint)
		{
			var hint = undoHint as Tuple<DepthLutEntry, float>;
			if (hint != null)
			{
				hint.Item1.Value = hint.Item2;
			}
		}

		#endregion

		#region Drag-and-drop support

		public static bool GetIsEntryDragDrop(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsEntryDragDropProperty);
		}

		public static void SetIsEntryDragDrop(DependencyObject obj, bool value)
		{
			obj.SetValue(IsEntryDragDropProperty, value);
		}

		public static readonly DependencyProperty IsEntryDragDropProperty = DependencyProperty.RegisterAttached("IsEntryDragDrop", typeof(bool), typeof(DepthLutCoarseViewModel), new PropertyMetadata(false, RegisterEntryForDragDrop));

		/// <summary>
		/// Turns the element into both a drag source and a drop target for the float value of the
		/// entry in its DataContext.
		/// </summary>
		private static void RegisterEntryForDragDrop(DependencyObject d, DependencyPropertyChangedEventArgs de)
		{
			var element = d as FrameworkElement;
			if (element != null)
			{
				element.AllowDrop = true;
				element.PreviewMouseLeftButtonDown += (sender, e) =>
				{
					var frameworkElement = sender as FrameworkElement;
					if (frameworkElement != null)
					{
						var entry = frameworkElement.DataContext as DepthLutEntry;
						if (entry != null)
						{
							entry.IsActive = true;
							// DoDragDrop blocks until the drag ends, so the cell stays highlighted
							// for the whole drag and the click is marked handled afterwards.
							DragDrop.DoDragDrop(frameworkElement, entry.Value, DragDropEffects.Copy);
							entry.IsActive = false;
							e.Handled = true;
						}
					}
				};
				element.DragOver += (sender, e) =>
				{
					e.Effects = e.Data.GetDataPresent(typeof(System.Single)) ? DragDropEffects.Copy : DragDropEffects.None;
				};
				element.Drop += (sender, e) =>
				{
					// Takes the sender as a FrameworkElement, then its DataContext as an entry,
					// and assigns the dropped float, which sets off the usual change handling and
					// undo hint.
					SafeEvaluator.DefaultOr(sender, s => s as FrameworkElement, f => f.DataContext as DepthLutEntry, l => l.Value = (float)e.Data.GetData(typeof(float)));
				};
			}
		}

		#endregion
	}
}
