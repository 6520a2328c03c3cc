// Stand-in for ToPropertyEx of the ReactiveUI.Fody package (not served). The weaver (Weaver/ModuleWeaver.cs) gives
// each [ObservableAsProperty] property a field "$<Name>" that its getter reads; this method fills that field.
using System;
using System.Linq.Expressions;
using System.Reactive.Concurrency;
using System.Reflection;

namespace ReactiveUI.Fody.Helpers
{
    public static class ObservableAsPropertyExtensions
    {
        /// <summary>
        /// Makes the [ObservableAsProperty] property named by <paramref name="property"/> return the latest value
        /// of <paramref name="item"/> and raise its change each time that value changes.
        /// </summary>
        public static ObservableAsPropertyHelper<TRet> ToPropertyEx<TObj, TRet>(this IObservable<TRet> item, TObj source,
            Expression<Func<TObj, TRet>> property, TRet initialValue = default, bool deferSubscription = false,
            IScheduler scheduler = null) where TObj : ReactiveObject
        {
            Expression body = property.Body;
            while (body is UnaryExpression unary)
                body = unary.Operand;
            string name = ((MemberExpression)body).Member.Name;

            FieldInfo field = null;
            for (Type type = source.GetType(); type != null && field == null; type = type.BaseType)
                field = type.GetField("$" + name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field == null)
                throw new InvalidOperationException($"{source.GetType().Name}.{name} is not woven as an [ObservableAsProperty]: import ReactiveUI.Fody.props in its project.");

            var helper = item.ToProperty(source, name, initialValue, deferSubscription, scheduler);
            field.SetValue(source, helper);
            // The helper may have raised the first change before the field held it.
            source.RaisePropertyChanged(name);
            return helper;
        }
    }
}
