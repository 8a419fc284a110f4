/*
 * Restricts deserialization to a list of allowed types. Each type name in the stream must match
 * the full name of a listed type, or the call throws and deserialization stops.
 */
using System;
using System.Runtime.Serialization;

namespace Sunny
{
    /// <summary>
    /// Разрешает десериализацию только перечисленных типов: данные приходят по сети
    /// </summary>
    public class TypeListBinder : SerializationBinder
    {
        private Type[] _Types;

        public TypeListBinder(params Type[] pTypes)
        {
            _Types = pTypes;
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            // Only the full type name is compared and assemblyName is ignored, so with an empty
            // list every type is refused.
            foreach (Type t in _Types)
                if (t.FullName == typeName)
                    return t;
            throw new SerializationException("Тип '" + typeName + "' запрещен для десериализации");
        }
    }
}
