using System;
using System.Collections.Generic;
using System.Linq;
using ELTADEX.Optics.LightField.Lytro.IO;

namespace LytroCompatibleViewer
{
    /// <summary>
    /// A dependency of a view on a component: when the component is invalidated (its data changed),
    /// the dependency refreshes itself and the view is told through <see cref="ComponentView.OnDependencyInvalidated"/>.
    /// </summary>
    public class ComponentDependency
    {
        /// <summary>
        /// The registered dependencies of all views.
        /// </summary>
        private static readonly List<ComponentDependency> _dependencies = new List<ComponentDependency>();

        private readonly ComponentView _owner;
        private readonly LightFieldComponent _component;

        /// <summary>
        /// Initializes a new instance of the ComponentDependency class.
        /// </summary>
        /// <param name="owner">The view that depends on the component.</param>
        /// <param name="component">The component the view depends on.</param>
        public ComponentDependency(ComponentView owner, LightFieldComponent component)
        {
            _owner = owner;
            _component = component;
        }

        /// <summary>
        /// Gets the component the view depends on.
        /// </summary>
        public LightFieldComponent Component
        {
            get { return _component; }
        }

        /// <summary>
        /// Reads again what the dependency knows about its component; called when the component was invalidated.
        /// </summary>
        protected virtual void Refresh()
        {
            // a plain component dependency keeps nothing but the component itself
        }

        #region Registry

        /// <summary>
        /// Registers a dependency.
        /// </summary>
        public static void Add(ComponentDependency dependency)
        {
            lock (_dependencies)
            {
                if (!_dependencies.Contains(dependency))
                    _dependencies.Add(dependency);
            }
        }

        /// <summary>
        /// Unregisters a dependency; null is ignored.
        /// </summary>
        public static void Remove(ComponentDependency dependency)
        {
            if (dependency == null)
                return;

            lock (_dependencies)
            {
                _dependencies.Remove(dependency);
            }
        }

        /// <summary>
        /// Unregisters all dependencies of a view.
        /// </summary>
        public static void RemoveAll(ComponentView owner)
        {
            lock (_dependencies)
            {
                _dependencies.RemoveAll(d => d._owner == owner);
            }
        }

        /// <summary>
        /// Unregisters all dependencies of the given type of a view.
        /// </summary>
        public static void RemoveAll<T>(ComponentView owner)
            where T: ComponentDependency
        {
            lock (_dependencies)
            {
                _dependencies.RemoveAll(d => d._owner == owner && d is T);
            }
        }

        /// <summary>
        /// Unregisters all dependencies.
        /// </summary>
        public static void Clear()
        {
            lock (_dependencies)
            {
                _dependencies.Clear();
            }
        }

        /// <summary>
        /// Invalidates a component: each dependency on it refreshes itself, then its view's
        /// <see cref="ComponentView.OnDependencyInvalidated"/> runs on the view's dispatcher.
        /// </summary>
        /// <param name="component">The component whose data changed.</param>
        public static void Invalidate(LightFieldComponent component)
        {
            ComponentDependency[] invalidated;
            lock (_dependencies)
            {
                invalidated = _dependencies.Where(d => object.ReferenceEquals(d._component, component)).ToArray();
            }

            foreach (var dependency in invalidated)
            {
                dependency.Refresh();
            }

            foreach (var dependency in invalidated)
            {
                var owner = dependency._owner;
                owner.Dispatcher.BeginInvoke(new Action<ComponentDependency>(owner.OnDependencyInvalidated), dependency);
            }
        }

        #endregion
    }
}
