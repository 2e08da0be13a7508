// Stand-in for the inspector library's OdinSerialize attribute: a marker; Instantiate copies the private fields it marks.
using System;

namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class OdinSerializeAttribute : Attribute
    {
    }
}
