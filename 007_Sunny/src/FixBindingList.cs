/*
 * A serializable binding list that re-stores every item through SetItem after binary
 * deserialization and can append its items to another list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Sunny
{
    /// <summary>
    /// Коллекция с фиксом десериализации
    /// </summary>
    [Serializable]
    public class FixBindingList<T> : BindingList<T>
    {
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // A snapshot is walked because SetItem writes into Items during the loop.
            List<T> tmp = new List<T>(Items);
            int i = 0;
            foreach (T obj in tmp)
            {
                SetItem(i++, obj);
            }
        }
        /// <summary>
        /// Скопировать в список
        /// </summary>
        /// <param name="pList"></param>
        public void CopyTo(FixBindingList<T> pList)
        {
            // Items are appended after whatever pList already holds.
            foreach (T p in this)
                pList.Add(p);
        }
    }
}
