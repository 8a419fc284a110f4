using System;

namespace Sunny.TinyRPC
{
    /// <summary>
    /// класс для сериализации null
    /// </summary>
    [Serializable]
    class NullType
    {
        /// <summary>
        /// Has no state; an instance stands for a null value in serialized data.
        /// </summary>
        public NullType() { }
    }
}
