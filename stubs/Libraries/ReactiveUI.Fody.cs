// Stand-in for ReactiveUI.Fody's [Reactive] attribute; its weaver, which makes such properties notify, is not served.
using System;

namespace ReactiveUI.Fody.Helpers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ReactiveAttribute : Attribute
    {
    }
}
