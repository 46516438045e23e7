using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace BN
{
    /// <summary>
    /// A config table asset: a list of records, looked up by each record's public int id field.
    /// </summary>
    public class BNDataTable<T> : ScriptableObject
    {
        private static readonly FieldInfo idField = typeof(T).GetField("id");

        public List<T> records = new List<T>();

        /// <summary>
        /// The record whose id equals the argument, or default when there is none (or T has no id).
        /// </summary>
        public T GetRecord(int id)
        {
            if (idField == null || records == null)
            {
                return default(T);
            }
            foreach (T record in records)
            {
                if (id.Equals(idField.GetValue(record)))
                {
                    return record;
                }
            }
            return default(T);
        }
    }
}
