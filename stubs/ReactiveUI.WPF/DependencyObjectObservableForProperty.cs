// Stand-in for the dependency property observation of the ReactiveUI.WPF package (not served): lets WhenAnyValue,
// Bind and OneWayBind see changes of dependency properties (SelectedIndex, SelectedColor, NumericUpDown.Value...).
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reflection;
using System.Windows;
using Expression = System.Linq.Expressions.Expression;

namespace ReactiveUI
{
    public class DependencyObjectObservableForProperty : ICreatesObservableForProperty
    {
        public int GetAffinityForObject(Type type, string propertyName, bool beforeChanged = false)
        {
            // Dependency properties report only after the change.
            if (beforeChanged || !typeof(DependencyObject).IsAssignableFrom(type))
                return 0;
            return FindProperty(type, propertyName) != null ? 6 : 0;
        }

        public IObservable<IObservedChange<object, object>> GetNotificationForProperty(object sender, Expression expression,
            string propertyName, bool beforeChanged = false, bool suppressWarnings = false)
        {
            var type = sender.GetType();
            var descriptor = DependencyPropertyDescriptor.FromProperty(FindProperty(type, propertyName), type);
            return Observable.Create<IObservedChange<object, object>>(observer =>
            {
                EventHandler handler = (s, e) => observer.OnNext(new ObservedChange<object, object>(sender, expression, default));
                descriptor.AddValueChanged(sender, handler);
                return Disposable.Create(() => descriptor.RemoveValueChanged(sender, handler));
            });
        }

        /// <summary>The static field "NameProperty" holding the dependency property, as WPF names them.</summary>
        static DependencyProperty FindProperty(Type type, string propertyName) =>
            type.GetField(propertyName + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
                ?.GetValue(null) as DependencyProperty;
    }
}
