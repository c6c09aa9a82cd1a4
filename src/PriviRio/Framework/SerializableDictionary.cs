/*
 * Lets Unity's serializer store a string-to-Variant dictionary by copying its entries into a
 * serializable list of key and value pairs before writing, and rebuilding the dictionary from that
 * list after reading.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PriviRio.Framework
{
    [System.Serializable]
    public class SerializableDictionary : Dictionary<string, Variant>, ISerializationCallbackReceiver
    {
        [SerializeField]
        private List<KeyValueGroup> items = new List<KeyValueGroup>(); // 序列化时键值对以数组形式保存到这个字段中

        public void OnBeforeSerialize()
        {
            // Clearing first keeps repeated serializations from piling up duplicate pairs.
            this.items.Clear();

            using (Dictionary<string, Variant>.Enumerator enumerator = this.GetEnumerator())
            {
                KeyValuePair<string, Variant> entity;

                while (enumerator.MoveNext())
                {
                    entity = enumerator.Current;
                    this.items.Add(new KeyValueGroup()
                    {
                        k = entity.Key,
                        v = entity.Value
                    });
                }
            }
        }

        public void OnAfterDeserialize()
        {
            // Add throws on a repeated or null key, so the list must hold each key once.
            this.Clear();

            for (int ix = 0; ix < this.items.Count; ix++)
                this.Add(this.items[ix].k, this.items[ix].v);
        }
    }

    [System.Serializable]
    public class KeyValueGroup // 与Dictionary的结构类似，不过这个由开发者生成
    {
        public string k;
        public Variant v;
    }
}
