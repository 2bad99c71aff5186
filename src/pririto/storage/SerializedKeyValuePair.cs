/*
 * Key and value as public fields, serializable through System.Serializable.
 */
using UnityEngine;

namespace pririto.storage
{
    [System.Serializable]
    public class SerializedKeyValuePair<TKey, TValue>
    {
        public TKey Key;
        public TValue Value;
    }
}
