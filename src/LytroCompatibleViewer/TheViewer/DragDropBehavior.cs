/*
 * Lets any ItemsControl act as a drag source, a drop target, or both, by setting two attached bool
 * properties that hook or unhook mouse and drag events on it. A left-button press over an item
 * container starts a static session holding the items to drag. Moving past the system drag
 * distance packs them into a DataObject and runs DragDrop.DoDragDrop. While the pointer is over a
 * target, the drag handlers work out the insertion index, the allowed effects and an insertion
 * adorner. A drop then inserts the data at that index, first removing the items from the source on
 * a Move. Three bubbling routed events let outside handlers add data, override the allowed
 * effects, or take over the drop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Diagnostics.Contracts;
using CalvoLin;
using System.Windows.Input;

namespace BrameTix.TheViewer
{
    public class DragDropBehavior
    {
        /// <summary>
        /// Only takes effect on an ItemsControl; on any other element the change handler ignores
        /// the value.
        /// </summary>
        public static readonly DependencyProperty IsDragSourceProperty =
            DependencyProperty.RegisterAttached("IsDragSource", typeof(bool), typeof(DragDropBehavior),
            new PropertyMetadata(false, OnIsDragSourcePropertyChanged));
        public static readonly DependencyProperty IsDropTargetProperty =
            DependencyProperty.RegisterAttached("IsDropTarget", typeof(bool), typeof(DragDropBehavior),
            new PropertyMetadata(false, OnIsDropTargetPropertyChanged));

        public static bool GetIsDragSource(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDragSourceProperty);
        }

        public static void SetIsDragSource(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDragSourceProperty, value);
        }

        public static bool GetIsDropTarget(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDropTargetProperty);
        }

        public static void SetIsDropTarget(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDropTargetProperty, value);
        }

        /// <summary>
        /// Hooks the handlers when the value turns true and removes the same handlers when it turns
        /// false, so toggling back and forth does not stack subscriptions.
        /// </summary>
        private static void OnIsDragSourcePropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            ItemsControl itemsControl = d as ItemsControl;
            if (itemsControl != null)
            {
                bool isDragSource = (bool)e.NewValue;
                if (isDragSource)
                {
                    itemsControl.PreviewMouseLeftButtonUp += OnDragSourcePreviewMouseLeftButtonUp;
                    itemsControl.PreviewMouseMove += OnDragSourcePreviewMouseMove;
                    // Passing true makes the handler run even after an item container has marked
                    // the click handled; a plain += subscription would then never see the press.
                    itemsControl.AddHandler(
                        ItemsControl.MouseLeftButtonDownEvent,
                        new MouseButtonEventHandler(OnDragSourceMouseLeftButtonDown),
                        true);
                }
                else
                {
                    itemsControl.RemoveHandler(
                        ItemsControl.MouseLeftButtonDownEvent,
                        new MouseButtonEventHandler(OnDragSourceMouseLeftButtonDown));
                    itemsControl.PreviewMouseMove -= OnDragSourcePreviewMouseMove;
                    itemsControl.PreviewMouseLeftButtonUp -= OnDragSourcePreviewMouseLeftButtonUp;
                }
            }
        }

        private static void OnIsDropTargetPropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            ItemsControl itemsControl = d as ItemsControl;
            if (itemsControl != null)
            {
                bool isDropTarget = (bool)e.NewValue;
                if (isDropTarget)
                {
                    // AllowDrop must be true for WPF to raise any drag events on the control; the
                    // four handlers below depend on it.
                    itemsControl.AllowDrop = true;
                    itemsControl.PreviewDragLeave += OnDropTargetPreviewDragLeave;
                    itemsControl.PreviewDrop += OnDropTargetPreviewDrop;
                    itemsControl.PreviewDragEnter += OnDropTargetPreviewDragEnter;
                    itemsControl.PreviewDragOver += OnDropTargetPreviewDragOver;
                }
                else
                {
                    itemsControl.AllowDrop = false;
                    itemsControl.PreviewDragOver -= OnDropTargetPreviewDragOver;
                    itemsControl.PreviewDragEnter -= OnDropTargetPreviewDragEnter;
                    itemsControl.PreviewDrop -= OnDropTargetPreviewDrop;
                    itemsControl.PreviewDragLeave -= OnDropTargetPreviewDragLeave;
                }
            }
        }

        /// <summary>
        /// All three events bubble up from the ItemsControl that raises them, so a handler can sit
        /// on the control or on any ancestor.
        /// </summary>
        public static readonly RoutedEvent DragSourceDataRequestedEvent =
            EventManager.RegisterRoutedEvent(
            "DragSourceDataRequested", RoutingStrategy.Bubble, typeof(DataEventHandler),
            typeof(DragDropBehavior));
        public static readonly RoutedEvent DropTargetDataCheckEvent =
            EventManager.RegisterRoutedEvent(
            "DropTargetDataCheck", RoutingStrategy.Bubble, typeof(DataEventHandler),
            typeof(DragDropBehavior));
        public static readonly RoutedEvent DropTargetDataDropEvent =
            EventManager.RegisterRoutedEvent(
            "DropTargetDataDrop", RoutingStrategy.Bubble, typeof(DataEventHandler),
            typeof(DragDropBehavior));

        public delegate void DataEventHandler(DependencyObject d, DataEventArgs e);

        public static void AddDragSourceDataRequestedHandler(UIElement e, DataEventHandler handler)
        {
            e.AddHandler(DragSourceDataRequestedEvent, handler);
        }
        public static void RemoveDragSourceDataRequestedHandler(UIElement e, DataEventHandler handler)
        {
            e.RemoveHandler(DragSourceDataRequestedEvent, handler);
        }
        public static void AddDropTargetDataCheckHandler(UIElement e, DataEventHandler handler)
        {
            e.AddHandler(DropTargetDataCheckEvent, handler);
        }
        public static void RemoveDropTargetDataCheckHandler(UIElement e, DataEventHandler handler)
        {
            e.RemoveHandler(DropTargetDataCheckEvent, handler);
        }
        public static void AddDropTargetDataDropHandler(UIElement e, DataEventHandler handler)
        {
            e.AddHandler(DropTargetDataDropEvent, handler);
        }
        public static void RemoveDropTargetDataDropHandler(UIElement e, DataEventHandler handler)
        {
            e.RemoveHandler(DropTargetDataDropEvent, handler);
        }

        /// <summary>
        /// The arguments shared by the three routed events. A handler may change AllowedEffects
        /// during DragSourceDataRequested and DropTargetDataCheck, and those changes are read back
        /// after RaiseEvent returns.
        /// </summary>
        public class DataEventArgs : RoutedEventArgs
        {
            /// <summary>
            /// Filled only before DropTargetDataDrop is raised; on the other two events it keeps
            /// its default of 0.
            /// </summary>
            internal int InsertionIndex;
            private readonly IDataObject _dataObject;

            public IDataObject DataObject { get { return _dataObject; } }
            public DragDropEffects AllowedEffects { get; set; }

            public DataEventArgs(RoutedEvent routedEvent, object source, IDataObject dataObject)
                : base(routedEvent, source)
            {
                _dataObject = dataObject;
            }
        }

        /// <summary>
        /// Per-drag state. Its first three fields are filled at mouse-down on a source; the rest
        /// are rewritten by DecideDropTarget on every drag-enter and drag-over.
        /// </summary>
        private class DragDropSession
        {
            public ItemsControl DragSource;
            public object[] DraggedItems;
            public Point DragPoint;

            public FrameworkElement TargetItemContainer;
            public bool IsTargetVertical;
            public bool IsInFirstHalf;
            public int TargetInsertionIndex;
            public InsertionAdorner TargetInsertionAdorner;
            public ItemsControl Target;
        }
        /// <summary>
        /// A single static session shared by every control using this behavior, so only one drag is
        /// tracked at a time. It is cleared on mouse-up and after DoDragDrop returns.
        /// </summary>
        private static DragDropSession _Session;

        /// <summary>
        /// When the control has a non-empty selection, every selected item is dragged and
        /// touchedItem is ignored. Otherwise only the touched item is dragged, and with no touched
        /// item an empty array comes back. DataGrid-style controls are checked as MultiSelector;
        /// ListBox is not one, so it has its own branch.
        /// </summary>
        private static object[] SelectDraggedItems(ItemsControl control, object touchedItem = null)
        {
            // Returning an array with all selected items
            if (control is MultiSelector)
            {
                MultiSelector multiSelector = (MultiSelector)control;
                if (multiSelector.SelectedItems.Count > 0)
                {
                    object[] result = new object[multiSelector.SelectedItems.Count];
                    multiSelector.SelectedItems.CopyTo(result, 0);
                    return result;
                }
            }
            else if (control is ListBox)
            {
                ListBox listBox = (ListBox)control;
                if (listBox.SelectedItems.Count > 0)
                {
                    object[] result = new object[listBox.SelectedItems.Count];
                    listBox.SelectedItems.CopyTo(result, 0);
                    return result;
                }
            }

            if (touchedItem == null)
            {
                return new object[0];
            }
            
            return new object[] { touchedItem };
        }

        /// <summary>
        /// Copy is always offered. Move is added when the items live directly in Items (no
        /// ItemsSource) or when ItemsSource is an IList whose IsReadOnly is false. For example, an
        /// ObservableCollection gives Copy|Move, while a ReadOnlyCollection gives Copy only.
        /// </summary>
        private static DragDropEffects GetDragSourceAllowedEffects(ItemsControl control)
        {
            // Moving effect only includes items if control is backed by a writtable IList data
            IEnumerable items = control.ItemsSource;
            DragDropEffects result = DragDropEffects.Copy;
            if (items == null)
            {
                result |= DragDropEffects.Move;
            }
            else
            {
                IList list = (items as IList);
                if ((list != null) && (list.IsReadOnly == false))
                {
                    result |= DragDropEffects.Move;
                }
            }
            return result;
        }

        /// <summary>
        /// True when either axis reaches the system threshold. Both axes need not move.
        /// </summary>
        private static bool IsDragDistance(Point p1, Point p2)
        {
            return
                (Math.Abs(p2.X - p1.X) >= SystemParameters.MinimumHorizontalDragDistance) ||
                (Math.Abs(p2.Y - p1.Y) >= SystemParameters.MinimumVerticalDragDistance);
        }

        private static void OnDragSourceMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Detect the item where the mouse is over and begin defining a draggedItem
            ItemsControl itemsControl = (ItemsControl)sender;
            // ContainerFromElement walks up from the clicked visual to its item container. A click
            // on empty space, or on a disabled container, leaves the previous session untouched.
            DependencyObject dependencyObject = e.OriginalSource as DependencyObject;
            FrameworkElement itemContainer = itemsControl.ContainerFromElement(dependencyObject) as FrameworkElement;
            if ((itemContainer != null) && (itemContainer.IsEnabled))
            {
                object item = itemsControl.ItemContainerGenerator.ItemFromContainer(itemContainer);
                // Separator items never start a drag.
                if (!(item is Separator))
                {
                    // DragPoint is stored relative to the control, the same frame that
                    // PreviewMouseMove later uses for the distance test.
                    _Session = new DragDropSession()
                    {
                        DragSource = itemsControl,
                        DraggedItems = SelectDraggedItems(itemsControl, item),
                        DragPoint = e.GetPosition(itemsControl)
                    };
                }
            }
        }

        /// <summary>
        /// Runs on every mouse move, but a drag starts only when a session exists, holds at least
        /// one item, and the pointer has moved far enough from DragPoint.
        /// </summary>
        private static void OnDragSourcePreviewMouseMove(object sender, MouseEventArgs e)
        {
            ItemsControl control = (ItemsControl)sender;

            // Initiate drag source operation only if we detected a dragged item, and the mouse already moved multiple pixels down or sidewards
            if ((_Session != null) &&
                (IsDragDistance(_Session.DragPoint, e.GetPosition(control))) &&
                (_Session.DraggedItems != null) && (_Session.DraggedItems.Length > 0))
            {
                object[] draggedData = _Session.DraggedItems;

                // A fresh DataObject is used for each drag. It carries the items under the
                // object[] format, which GetDropTargetData and the target checks look for.
                DataEventArgs eventArgs = new DataEventArgs(
                    DragSourceDataRequestedEvent, sender, new DataObject());

                // Setting data with array type
                eventArgs.DataObject.SetData(draggedData);

                // If only one item was dragged, additionally setting data with the item type
                if ((draggedData.Length == 1) && (draggedData[0] != null))
                {
                    // A single non-null item is also stored under its own type's full name. This
                    // lets a typed target match it directly without unpacking the array.
                    eventArgs.DataObject.SetData(draggedData[0]);
                }

                // Requesting additional data to be added
                eventArgs.AllowedEffects = GetDragSourceAllowedEffects(control);

                // Triggering DragSourceDataRequested event
                control.RaiseEvent(eventArgs);

                // Launching drag & drop operation
                try
                {
                    // DoDragDrop blocks until the drop ends. The target's drag handlers run inside
                    // this call, and they set _Session.Target, which is then read below.
                    DragDropEffects resultingEffect = DragDrop.DoDragDrop(
                        control, eventArgs.DataObject, eventArgs.AllowedEffects);
                    // When source and target are the same control, any removal is left to the drop
                    // handler, which also corrects the insertion index.
                    if ((resultingEffect == DragDropEffects.Move) && (_Session.DragSource != _Session.Target))
                    {
                        // Removing the dragged item after a Move operation
                        // (only if done between different collection)
                        Utilities.RemoveItemsFromItemsControl(control, draggedData);
                    }
                }
                catch
                {
                    // Handling exception thrown by DoDragDrop (Win32 failed)
                    // This happens, for instance, when dragging between two different process
                    // Not implementing this, since we don't expect this scenario for demos
                }

                // Cleared whether the drag succeeded, was cancelled or threw, so the next press
                // starts from nothing.
                _Session = null;
            }
        }

        /// <summary>
        /// A release without a drag leaves no session behind. Without this, a later mouse move
        /// could start a drag from a stale press.
        /// </summary>
        private static void OnDragSourcePreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Resetting drag info when the left mouse button is released
            // (because there is no dragging)

            _Session = null;
        }

        /// <summary>
        /// Recomputes where a drop would land. It creates a session when none exists, such as a
        /// drag that began in another application; DragSource then stays null. Orientation is read
        /// from the first item container. Over an item, the index is that container's index, plus
        /// one when the pointer is in its second half: hovering the lower half of item 2 gives 3.
        /// Over no item, the index is the item count and the last container is used. An empty
        /// control gives index 0 and no container, so no adorner is shown.
        /// </summary>
        private static void DecideDropTarget(ItemsControl dropTarget, DragEventArgs e)
        {
            if (_Session == null)
            {
                _Session = new DragDropSession();
            }
            _Session.Target = dropTarget;

            int itemCount = dropTarget.Items.Count;

            if (itemCount > 0)
            {
                _Session.IsTargetVertical = Utilities.HasVerticalOrientation(
                    dropTarget.ItemContainerGenerator.ContainerFromIndex(0) as FrameworkElement);

                _Session.TargetItemContainer = dropTarget.ContainerFromElement(e.OriginalSource as DependencyObject) as FrameworkElement;

                if (_Session.TargetItemContainer != null)
                {
                    Point positionRelativeToItem = e.GetPosition(_Session.TargetItemContainer);
                    _Session.IsInFirstHalf = Utilities.IsInFirstHalf(
                        _Session.TargetItemContainer, positionRelativeToItem, _Session.IsTargetVertical);

                    _Session.TargetInsertionIndex =
                        dropTarget.ItemContainerGenerator.IndexFromContainer(_Session.TargetItemContainer);
                    if (!_Session.IsInFirstHalf) _Session.TargetInsertionIndex++;
                }
                else // No item was hit
                {
                    _Session.TargetItemContainer =
                        dropTarget.ItemContainerGenerator.ContainerFromIndex(itemCount - 1) as FrameworkElement;
                    _Session.IsInFirstHalf = false;
                    _Session.TargetInsertionIndex = itemCount;
                }
            }
            else
            {
                _Session.TargetItemContainer = null;
                _Session.TargetInsertionIndex = 0;
            }
        }

        /// <summary>
        /// DecideDropTarget runs first so that _Session is non-null for the adorner and for the
        /// DragSource comparison. The adorner is made only when some effect is allowed. Within the
        /// same control the preferred effect is Move, otherwise Copy.
        /// </summary>
        private static void OnDropTargetPreviewDragEnter(object sender, DragEventArgs e)
        {
            ItemsControl control = (ItemsControl)sender;
            DecideDropTarget(control, e);
            e.Effects = GetDropTargetAllowedEffects(control, e.Data);
            if (e.Effects != DragDropEffects.None)
            {
                CreateInsertionAdorner(control);
            }
            e.Effects = FilterEffects(e.Effects, e.KeyStates, (control == _Session.DragSource) ? DragDropEffects.Move : DragDropEffects.Copy);
            e.Handled = true;
        }

        /// <summary>
        /// Mirrors drag-enter, but only moves the existing adorner's half marker instead of
        /// creating a new one.
        /// </summary>
        private static void OnDropTargetPreviewDragOver(object sender, DragEventArgs e)
        {
            ItemsControl control = (ItemsControl)sender;
            DecideDropTarget(control, e);
            e.Effects = GetDropTargetAllowedEffects(control, e.Data);
            if (e.Effects != DragDropEffects.None)
            {
                UpdateInsertionAdornerPosition();
            }
            e.Effects = FilterEffects(e.Effects, e.KeyStates, (control == _Session.DragSource) ? DragDropEffects.Move : DragDropEffects.Copy);
            e.Handled = true;
        }

        private static void OnDropTargetPreviewDragLeave(object sender, DragEventArgs e)
        {
            RemoveInsertionAdorner();
            e.Handled = true;
        }

        /// <summary>
        /// Raises DropTargetDataDrop with the computed index first. If any handler marks it
        /// Handled, the built-in removal and insertion are skipped.
        /// </summary>
        private static void OnDropTargetPreviewDrop(object sender, DragEventArgs e)
        {
            ItemsControl control = (ItemsControl)sender;
            e.Effects = FilterEffects(e.Effects, e.KeyStates, (control == _Session.DragSource) ? DragDropEffects.Move : DragDropEffects.Copy);
            RemoveInsertionAdorner();

            // Triggering DropTargetDataDrop event
            DataEventArgs eventArgs =
                new DataEventArgs(DropTargetDataDropEvent, control, e.Data);
            eventArgs.InsertionIndex = _Session.TargetInsertionIndex;
            control.RaiseEvent(eventArgs);

            if (!eventArgs.Handled)
            {
                // Data being dragged
                object[] draggedData = GetDropTargetData(control, e.Data);

                // Removing items after a move operation
                int[] removedIndexes = null;
                // On a Move, the dragged items are removed from the source here, before insertion,
                // including when the source is this same control.
                if (_Session != null && e.Effects == DragDropEffects.Move && _Session.DragSource != null)
                {
                    removedIndexes = Utilities.RemoveItemsFromItemsControl(_Session.DragSource, _Session.DraggedItems);
                }

                // Updating insertion index when removals happened before the insertion point
                // in a same-source-and-target operation
                if ((removedIndexes != null) && (control == _Session.DragSource))
                {
                    // Using this binary search function because it gives the index of the
                    // first item larger than the value being searched when it can't be found
                    int updatedInsertionIndex = Array.BinarySearch(removedIndexes, _Session.TargetInsertionIndex);
                    // The index array must be in ascending order for Array.BinarySearch. Either
                    // way, the result is the number of removed indexes below the insertion index.
                    // Example: removed [1,3] and target 4 gives ~2, that is 2, so the index
                    // becomes 2. Target 3 is found at 1, so it becomes 2. Both land right after
                    // the old item 2.
                    if (updatedInsertionIndex < 0)
                    {
                        updatedInsertionIndex = ~updatedInsertionIndex;
                    }
                    _Session.TargetInsertionIndex -= updatedInsertionIndex;
                }

                // Inserting new items into the ItemsControl data
                Utilities.InsertItemsInItemsControl(control, draggedData, _Session.TargetInsertionIndex);
            }

            e.Handled = true;
        }

        /// <summary>
        /// AllowedEffects starts at None (0) and is raised to All only when the data matches the
        /// target's item type. The DropTargetDataCheck handlers get the last word. Type.GetType
        /// with a bare name resolves only types in the calling assembly or mscorlib; unresolved
        /// formats are skipped.
        /// </summary>
        private static DragDropEffects GetDropTargetAllowedEffects(ItemsControl dropTarget, IDataObject dataObject)
        {
            // Checking if argument supports the default formats
            DataEventArgs eventArgs =
                new DataEventArgs(DropTargetDataCheckEvent, dropTarget, dataObject);

            // Enumerating formats to get all item types
            // (DragEventArgs.Data.GetDataPresent does not work because it doesn't do inheritance
            //  checking and because it doesn't detect arrays)
            string[] formats = dataObject.GetFormats();

            // Either setting AllowedEffects depending on default formats, or to All if Arrays or
            // item types are supported
            IEnumerable itemsSource = dropTarget.ItemsSource;
            if (itemsSource != null)
            {
                Type itemsSourceType = itemsSource.GetType();
                // For example, a List<string> source yields IList<string>, so the format
                // "System.String" matches directly.
                Type listType = itemsSourceType.GetInterface("IList`1");
                if (listType != null)
                {
                    // IList<T> case
                    Type sourceItemType = listType.GetGenericArguments()[0];
                    if (Array.IndexOf<string>(formats, sourceItemType.FullName) >= 0)
                    {
                        // T
                        eventArgs.AllowedEffects = DragDropEffects.All;
                    }
                    else
                    {
                        foreach (string format in formats)
                        {
                            Type type = Type.GetType(format, false);
                            if (type != null)
                            {
                                // Supported type
                                if (sourceItemType.IsAssignableFrom(type))
                                {
                                    eventArgs.AllowedEffects = DragDropEffects.All;
                                    break;
                                }
                                // Array supported, with supported type items
                                else if (type == typeof(object[]))
                                {
                                    // An object[] payload is accepted only when every element is
                                    // non-null and assignable to the list's item type. The loop
                                    // stops at the array format even when the check fails.
                                    object[] draggedData = (object[])eventArgs.DataObject.GetData(typeof(object[]));
                                    if (draggedData.All(d => d != null && sourceItemType.IsAssignableFrom(d.GetType())))
                                    {
                                        eventArgs.AllowedEffects = DragDropEffects.All;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
                // Regular IList case
                else if ((itemsSource as IList) != null)
                {
                    if (ContainsKnownType(formats))
                    {
                        eventArgs.AllowedEffects = DragDropEffects.All;
                    }
                }
            }
            // Non-IList case
            else
            {
                if (ContainsKnownType(formats))
                {
                    eventArgs.AllowedEffects = DragDropEffects.All;
                }
            }

            // Triggering DropTargetDataCheck event
            dropTarget.RaiseEvent(eventArgs);

            return eventArgs.AllowedEffects;
        }

        /// <summary>
        /// Follows the same branch order as GetDropTargetAllowedEffects, so the data returned
        /// matches whatever that check accepted. It returns null when no format fits. In the
        /// generic case, an object[] payload is returned as-is, because its elements were already
        /// checked during drag-over.
        /// </summary>
        private static object[] GetDropTargetData(ItemsControl dropTarget, IDataObject dataObject)
        {
            // Enumerating formats to get all item types
            // (DragEventArgs.Data.GetDataPresent does not work because it doesn't do inheritance
            //  checking and because it doesn't detect arrays)
            string[] formats = dataObject.GetFormats();

            IEnumerable items = dropTarget.ItemsSource;
            if (items != null)
            {
                // IList<T> case
                Type itemsType = items.GetType();
                Type listType = itemsType.GetInterface("IList`1");
                if (listType != null)
                {
                    Type sourceItemType = listType.GetGenericArguments()[0];
                    if (Array.IndexOf<string>(formats, sourceItemType.FullName) >= 0)
                    {
                        return new object[] { dataObject.GetData(sourceItemType) };
                    }
                    else
                    {
                        foreach (string format in formats)
                        {
                            Type type = Type.GetType(format, false);
                            if (type != null)
                            {
                                // Supported type
                                if (sourceItemType.IsAssignableFrom(type))
                                {
                                    return new object[] { dataObject.GetData(type) };
                                }
                                // Array supported
                                else if (type == typeof(object[]))
                                {
                                    return (object[])dataObject.GetData(typeof(object[]));
                                }
                            }
                        }
                    }
                }
                // Regular IList case
                else if ((items as IList) != null)
                {
                    if (ContainsKnownType(formats))
                    {
                        Type knownType = FirstKnownType(formats);
                        return new object[] { dataObject.GetData(knownType) };
                    }
                }
            }
            // Non-IList case
            else
            {
                if (ContainsKnownType(formats))
                {
                    Type knownType = FirstKnownType(formats);
                    object result = dataObject.GetData(knownType);
                    // With no ItemsSource, an array payload is passed through and a single object
                    // is wrapped, so the caller always gets an object[].
                    if (!(result is object[]))
                    {
                        return new object[] { result };
                    }
                    else
                    {
                        return (object[])result;
                    }
                }
            }

            return null;
        }

        private static bool ContainsKnownType(string[] formats)
        {
            return (FirstKnownType(formats) != null);
        }

        /// <summary>
        /// Formats are tried in the order GetFormats returns them, and the first one Type.GetType
        /// can resolve wins.
        /// </summary>
        private static Type FirstKnownType(string[] formats)
        {
            foreach (string format in formats)
            {
                Type type = Type.GetType(format, false);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }

        /// <summary>
        /// Key priority: Ctrl+Shift gives Link, Ctrl gives Copy, Shift gives Move, each only if
        /// allowed. The combined mask requires both keys held. Without keys, the default wins when
        /// allowed; otherwise the effects pass through unchanged. Examples: All with no keys and
        /// default Move gives Move. Copy alone with default Move gives Copy.
        /// </summary>
        private static DragDropEffects FilterEffects(DragDropEffects effects, DragDropKeyStates keyStates,
            DragDropEffects defaultEffect)
        {
            if (keyStates.HasFlag(DragDropKeyStates.ShiftKey | DragDropKeyStates.ControlKey)
                && effects.HasFlag(DragDropEffects.Link))
            {
                return DragDropEffects.Link;
            }

            if (keyStates.HasFlag(DragDropKeyStates.ControlKey)
                && effects.HasFlag(DragDropEffects.Copy))
            {
                return DragDropEffects.Copy;
            }

            if (keyStates.HasFlag(DragDropKeyStates.ShiftKey)
                && effects.HasFlag(DragDropEffects.Move))
            {
                return DragDropEffects.Move;
            }

            if ((effects & defaultEffect) != DragDropEffects.None)
            {
                return defaultEffect;
            }

            return effects;
        }

        /// <summary>
        /// Needs a target container; an empty target gets no adorner. The adorner goes on the
        /// adorner layer above that container.
        /// </summary>
        private static void CreateInsertionAdorner(ItemsControl dropTarget)
        {
            DragDropSession dragDropSession = _Session;
            if (dragDropSession != null && dragDropSession.TargetItemContainer != null)
            {
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(dragDropSession.TargetItemContainer);
                dragDropSession.TargetInsertionAdorner =
                    new InsertionAdorner(dragDropSession.IsTargetVertical, dragDropSession.IsInFirstHalf, dragDropSession.TargetItemContainer, layer);
            }
        }

        private static void UpdateInsertionAdornerPosition()
        {
            DragDropSession dragDropSession = _Session;
            if (dragDropSession != null && dragDropSession.TargetInsertionAdorner != null)
            {
                dragDropSession.TargetInsertionAdorner.IsInFirstHalf = dragDropSession.IsInFirstHalf;
                dragDropSession.TargetInsertionAdorner.InvalidateVisual();
            }
        }

        private static void RemoveInsertionAdorner()
        {
            DragDropSession dragDropSession = _Session;
            if (dragDropSession != null && dragDropSession.TargetInsertionAdorner != null)
            {
                // Setting the field to null afterwards stops a later drag-over from updating a
                // detached adorner.
                dragDropSession.TargetInsertionAdorner.Detach();
                dragDropSession.TargetInsertionAdorner = null;
            }
        }
    }
}
