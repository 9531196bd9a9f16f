/*
 * Base class for views that show one component of a light field package. It gives derived views a
 * shared undo stack, helpers for background threads and UI dispatch, context-menu lookup and
 * registration of component dependencies. Derived views record undo hints through SaveUndoHint.
 * The Undo routed command pops the newest hint and hands it back through OnUndoRequested while
 * recording is suppressed. Any pending hint also makes IsSavePending true. Dependencies live in a
 * static registry on ComponentDependency, and Dispose removes all of this view's entries.
 */
using System;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Threading;
using System.Windows;
using ELTADEX.Optics.LightField.Lytro.Metadata.Json;
using ELTADEX.Optics.LightField.Lytro.IO;
using System.Linq;
using System.Windows.Input;
using Microsoft.Win32;
using ELTADEX.DravaRel.Text.Json;
using ELTADEX.DravaRel.Windows.Threading;


namespace LytroCompatibleViewer
{
	public abstract class ComponentView : DependencyObject, IDisposable
	{
        // undo support
        private System.Collections.ArrayList _undoStack;
        /// <summary>
        /// Set only while OnUndoRequested runs, so changes a derived view makes while restoring a
        /// hint are not recorded as new hints.
        /// </summary>
        private bool _isUndoing;

        // other readonly members
        protected ViewProgress _progress;

		public abstract void Load(LightFieldComponent component, LightFieldPackage package);
        public ViewProgress Progress { get { return _progress; } }

        public ComponentView()
        {
            _undoStack = new System.Collections.ArrayList();
            _progress = new ViewProgress();
        }

        public virtual void Save(LightFieldComponent component, LightFieldPackage package)
        {
            // no saving by default
        }

        public virtual bool IsSavePending
        {
            // Any recorded undo hint counts as an unsaved change, so clearing the hints is what
            // marks the view as saved.
            get { return _undoStack.Count > 0; }
        }

        public virtual void OnCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Undo && _undoStack.Count > 0)
            {
                // Hints are taken last-in first-out: the newest hint is removed from the stack
                // before the derived view sees it.
                object value = _undoStack[_undoStack.Count - 1];
                _undoStack.RemoveAt(_undoStack.Count - 1);

                _isUndoing = true;
                OnUndoRequested(value);
                _isUndoing = false;

                // The command is marked handled only when a hint existed; with an empty stack it
                // keeps routing.
                e.Handled = true;
            }
        }

        public virtual void OnCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Undo)
            {
                // Undo is enabled only while at least one hint is recorded.
                e.CanExecute = _undoStack.Count > 0;
                e.Handled = true;
            }
        }

        public virtual void OnViewContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Marking the event handled keeps the context menu from opening while the view reports
            // work in progress.
            e.Handled = Progress.IsWorking;
        }

        public virtual void OnViewContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
        }

        protected void RunOnUI(Action action)
        {
            // Dispatcher.Invoke blocks the calling thread until the action has run on the UI
            // thread at idle priority, after pending input and rendering.
            this.Dispatcher.Invoke(action, DispatcherPriority.ApplicationIdle);
        }

        protected void RunAsync(ParameterizedThreadStart start, params object[] args)
        {
            // Uses a background thread, so an unfinished job does not keep the process alive on
            // exit. The params array reaches the thread as its single object argument and is read
            // back with Arg<T>.
            var renderThread = new Thread(start) { IsBackground = true, Name = "ComponentView RunAsync" };
            renderThread.Start(args);
        }

        protected T Arg<T>(object parameters, int index)
        {
            // Expects the object[] passed by RunAsync; an index past the end yields default(T), so
            // trailing arguments are optional. Example: with args {view, 3}, Arg<int>(p, 1) is 3
            // and Arg<int>(p, 2) is 0.
            object[] args = (object[])parameters;
            if (index >= args.Length)
                return default(T);

            return (T)args[index];
        }

        protected object GetContextMenuParent(ContextMenuEventArgs e)
        {
            ContextMenu menu;
            return GetContextMenuParent(e, out menu);
        }

        protected object GetContextMenuParent(ContextMenuEventArgs e, out ContextMenu menu)
        {
            FrameworkElement source = e.OriginalSource as FrameworkElement;
            menu = null;

            // Walks up the logical tree from the clicked element to the first element that owns a
            // context menu and returns that element's DataContext. If no element owns one, menu
            // stays null and null is returned.
            while (source != null)
            {
                menu = source.ContextMenu;
                if (menu != null)
                    break;

                source = LogicalTreeHelper.GetParent(source) as FrameworkElement;
            }

            if (source == null)
            {
                return null;
            }

            return source.DataContext;
        }

        #region ViewMaster

        protected static Master LoadMaster(LightFieldPackage package)
        {
            if (package == null) throw new ArgumentNullException("package");

            // Only the first metadata component is read, as JSON text; a package without metadata
            // yields null rather than an empty Master.
            LightFieldComponent metadata = package.GetMetadata().FirstOrDefault();
            if (metadata == null)
                return null;

            var master = new Master();
            master.LoadFromJson(metadata.GetDataAsString());

            return master;
        }

        #endregion

        #region Save / Undo

        protected void SaveUndoHint<T>(T value)
        {
            // Hints produced while an undo is being applied are dropped, so undoing does not
            // refill the stack.
            if (!_isUndoing)
                _undoStack.Add(value);
        }

        protected virtual void OnUndoRequested(object undoHint)
        {
            // no undo by default
        }

        protected void ClearUndoHints()
        {
            _undoStack.Clear();
        }

        protected void ClearUndoHints<T>()
        {
            // Walks backwards so RemoveAt does not shift entries still to be checked; only hints
            // of type T or a derived type are removed.
            for (int i = _undoStack.Count - 1; i >= 0; i--)
            {
                if (typeof(T).IsInstanceOfType(_undoStack[i]))
                    _undoStack.RemoveAt(i);
            }
        }

        #endregion Save / Undo

        #region ViewDependency

        public virtual void OnDependencyInvalidated(ComponentDependency dependency)
        {
        }

        protected T AddDependency<T>(T dependency)
            where T: ComponentDependency
        {
            // Registration is static on ComponentDependency, so it lasts until it is removed here,
            // by ClearDependencies or on Dispose.
            ComponentDependency.Add(dependency);
            return dependency;
        }

        protected ComponentDependency AddDependency(LightFieldComponent component)
        {
            ComponentDependency dependency = new ComponentDependency(this, component);
            ComponentDependency.Add(dependency);

            return dependency;
        }

        protected ComponentDependency RemoveDependency(ComponentDependency dependency)
        {
            ComponentDependency.Remove(dependency);
            // Always returns null, so a caller can write field = RemoveDependency(field) and drop
            // its reference in one step.
            return null;
        }

        protected void ClearDependencies()
        {
            ComponentDependency.RemoveAll(this);
        }

        protected void ClearDependencies<T>()
            where T: ComponentDependency
        {
            ComponentDependency.RemoveAll<T>(this);
        }

        protected void InvalidateComponent(LightFieldComponent component)
        {
            ComponentDependency.Invalidate(component);
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Releases every dependency registered for this view; the undo stack is left as it is.
            ClearDependencies();
        }

        #endregion

    }
}
