// Stand-in for the editor's Reorderable list attribute: it has no behaviour at run time.
using System;

namespace SubjectNerd.Utilities
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ReorderableAttribute : Attribute
    {
    }
}
