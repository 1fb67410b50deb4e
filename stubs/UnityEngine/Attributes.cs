// Engine stand-in: the inspector attributes; Instantiate copies the fields marked SerializeField.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}
