// Stand-in for the attributes of the ReactiveUI.Fody package (ReactiveUI.Fody.Helpers), which is not served.
// They only mark properties; the weaver in Weaver/ (ReactiveUI.Fody.props) does the work at build time.
using System;

namespace ReactiveUI.Fody.Helpers
{
    /// <summary>
    /// On an auto-property of a ReactiveObject: its setter is woven into RaiseAndSetIfChanged, so each
    /// change raises PropertyChanged. Hand-written properties are left as they are.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ReactiveAttribute : Attribute
    {
    }

    /// <summary>
    /// On a property of a ReactiveObject: its getter is woven to return the value of the helper that
    /// ToPropertyEx hands it, and stays at the type's default until then.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ObservableAsPropertyAttribute : Attribute
    {
    }
}
