/*
 * Keeps named int, float, string and bool values in one string-keyed dictionary of Variant entries
 * and turns the whole set into JSON. Each setter and removal changes the dictionary and then calls
 * Save unless dontSave is set, so by default every single change goes through PersistentDataIO.
 * Getters use the caller's default only when the key is absent; a present key is always converted
 * from the Variant's stored text. Serialize and Deserialize convert to and from JSON with Unity's
 * JsonUtility, and Save and Read hand this object to PersistentDataIO.
 */
using System.Collections.Generic;
using PriviRio.Common;
using UnityEngine;

namespace PriviRio.Framework
{
    /// <summary>
    /// 字典数据模型。
    /// </summary>
    public class DataDictionary : IModel, IPersistentData
    {
        /// <summary>
        /// 索引映射。
        /// </summary>
        private SerializableDictionary mDict = new SerializableDictionary();

        /// <summary>
        /// 是否禁止储存。
        /// 如果启用该属性，修改数据时不会自动储存。
        /// </summary>
        public bool dontSave = false;

        /// <summary>
        /// Empties the dictionary and drops it; no other member may be called on the instance
        /// afterwards, since every one of them reads mDict.
        /// </summary>
        public void Dispose()
        {
            this.mDict.Clear();
            this.mDict = null;
        }

        /// <summary>
        /// 获取一个浮点数。
        /// </summary>
        /// <param name="key">指定键名。</param>
        /// <param name="defaultValue">默认值，即查询失败时返回的结果。</param>
        /// <returns>数值。</returns>
        public float GetFloat(string key, [UnityEngine.Internal.DefaultValue("0.0F")] float defaultValue)
        {
            // The key check alone decides which source is used, so a present key whose text does
            // not parse as a number returns 0, not defaultValue.
            return (this.mDict.ContainsKey(key)) ? this.mDict[key].AsFloat : defaultValue;
        }

        /// <summary>
        /// 获取一个浮点数。
        /// </summary>
        /// <param name="key">指定键名。</param>
        /// <returns>数值。</returns>
        public float GetFloat(string key)
        {
            return this.GetFloat(key, 0f);
        }

        /// <summary>
        /// 设置一个浮点数。
        /// </summary>
        /// <param name="key">指定键名。</param>
        /// <param name="value">数值。</param>
        public void SetFloat(string key, float value)
        {
            // An existing key keeps its Variant and has only its text and binding type
            // overwritten, so a key first set as a string can be turned into a float here; a new
            // key gets a fresh Variant.
            if (this.mDict.ContainsKey(key))
                this.mDict[key].AsFloat = value;
            else
            {
                Variant v = new Variant()
                {
                    AsFloat = value
                };
                this.mDict.Add(key, v);
            }
            // Saving runs after the change so the written data includes the new value; with
            // dontSave set, the change stays in memory until Save is called.
            if (!this.dontSave)
                this.Save();
        }

        /// <summary>
        /// 获取一个整数。
        /// </summary>
        /// <param name="key">指定键名。</param>
        /// <param name="defaultValue">默认值，即查询失败时返回的结果。</param>
        /// <returns>数值。</returns>
        public int GetInt(string key, [UnityEngine.Internal.DefaultValue("0")] int defaultValue)
        {
            // Example: after SetFloat("hp", 2.5f) the text is "2.5", which int.TryParse rejects,
            // so GetInt("hp", 7) returns 0 rather than 7.
            return (this.mDict.ContainsKey(key)) ? this.mDict[key].AsInt : defaultValue;
        }

        /// <summary>
        /// 获取一个整数。
        /// </summary>
        /// <param name="key">指定键名。</param>
        /// <returns>数值。</returns>
        public int GetInt(string key)
        {
            return this.GetInt(key, 0);
        }

        /// <summary>
        /// 设置一个整数。
        /// </summary>
        /// <param name="key">指定键名。</param>
        /// <param name="value">数值。</param>
        public void SetInt(string key, int value)
        {
            if (this.mDict.ContainsKey(key))
                this.mDict[key].AsInt = value;
            else
            {
                Variant v = new Variant()
                {
                    AsInt = value
                };
                this.mDict.Add(key, v);
            }
            if (!this.dontSave)
                this.Save();
        }

        /// <summary>
        /// 获取一个字符串。
        /// </summary>
        /// <param name="key">指定键名。</param>
        /// <param name="defaultValue">默认值，即查询失败时返回的结果。</param>
        /// <returns>数值。</returns>
        public string GetString(string key, [UnityEngine.Internal.DefaultValue("\"\"")] string defaultValue)
        {
            // The stored text is returned as is, whichever setter wrote it, so after SetBool("b",
            // true) this gives "true".
            return (this.mDict.ContainsKey(key)) ? this.mDict[key].AsString : defaultValue;
        }

        /// <summary>
        /// 获取一个字符串。
        /// </summary>
        /// <param name="key">指定键名。</param>
        /// <returns>数值。</returns>
        public string GetString(string key)
        {
            return this.GetString(key, "");
        }

        /// <summary>
        /// 设置一个字符串。
        /// </summary>
        /// <param name="key">指定键名。</param>
        /// <param name="value">数值。</param>
        public void SetString(string key, string value)
        {
            if (this.mDict.ContainsKey(key))
                this.mDict[key].AsString = value;
            else
            {
                Variant v = new Variant()
                {
                    AsString = value
                };
                this.mDict.Add(key, v);
            }
            if (!this.dontSave)
                this.Save();
        }

        /// <summary>
        /// 获取一个布尔值。
        /// </summary>
        /// <param name="key">指定键名。</param>
        /// <param name="defaultValue">默认值，即查询失败时返回的结果。</param>
        /// <returns>数值。</returns>
        public bool GetBool(string key, [UnityEngine.Internal.DefaultValue("false")] bool defaultValue)
        {
            // Only text that bool.TryParse accepts gives true; a key set with SetInt("n", 1) holds
            // "1" and reads back as false.
            return (this.mDict.ContainsKey(key)) ? this.mDict[key].AsBool : defaultValue;
        }

        /// <summary>
        /// 获取一个布尔值。
        /// </summary>
        /// <param name="key">指定键名。</param>
        /// <returns>数值。</returns>
        public bool GetBool(string key)
        {
            return this.GetBool(key, false);
        }

        /// <summary>
        /// 设置一个布尔值。
        /// </summary>
        /// <param name="key">指定键名。</param>
        /// <param name="value">数值。</param>
        public void SetBool(string key, bool value)
        {
            if (this.mDict.ContainsKey(key))
                this.mDict[key].AsBool = value;
            else
            {
                Variant v = new Variant()
                {
                    AsBool = value
                };
                this.mDict.Add(key, v);
            }
            if (!this.dontSave)
                this.Save();
        }

        /// <summary>
        /// 查询是否存在指定键。
        /// </summary>
        /// <param name="key">键名。</param>
        /// <returns>值为true代表存在，否则不存在。</returns>
        public bool HasKey(string key)
        {
            return this.mDict.ContainsKey(key);
        }

        /// <summary>
        /// 移除所有的内容。
        /// </summary>
        public void RemoveAll()
        {
            // Clears in memory and, unless dontSave is set, saves the now empty set.
            this.mDict.Clear();
            if (!this.dontSave)
                this.Save();
        }

        /// <summary>
        /// 移除指定的内容。
        /// </summary>
        /// <param name="key">指定键名。</param>
        public void Remove(string key)
        {
            if (this.mDict.ContainsKey(key))
                this.mDict.Remove(key);
            // Save is called even when the key was absent and nothing changed.
            if (!this.dontSave)
                this.Save();
        }

        //--------------------

        /// <summary>
        /// 序列化。
        /// </summary>
        public string Serialize()
        {
            // JsonUtility calls the dictionary's OnBeforeSerialize before writing, which copies
            // every entry into its items list, and that list is what appears in the JSON.
            return JsonUtility.ToJson(this.mDict);
        }

        /// <summary>
        /// 反序列化。
        /// 注意：仅会读取出数据，并且会清空原有的数据。
        /// </summary>
        /// <param name="jsonStr">要读取的数据。</param>
        public void Deserialize(string jsonStr)
        {
            // The dictionary object is replaced wholesale rather than merged, so keys not in the
            // JSON disappear; dontSave and NativePath are left as they were and nothing is saved
            // here.
            this.mDict = JsonUtility.FromJson<SerializableDictionary>(jsonStr);
        }

        //--------------------

        /// <summary>
        /// 获取或设置原生路径。
        /// 如果没有驱动器，指定相对路径。
        /// 例如UnityEngine.Application.dataPath + "\\game.dat"。
        /// </summary>
        public string NativePath
        {
            get
            {
                return this.mNativePath;
            }
            set
            {
                this.mNativePath = value;
            }
        }

        /// <summary>
        /// 原生路径。
        /// </summary>
        private string mNativePath;

        /// <summary>
        /// 储存一个原生数据对象至指定路径。
        /// </summary>
        public void Save()
        {
            PersistentDataIO.Save(this);
        }

        /// <summary>
        /// 读取一个原生数据对象。
        /// 注意，本操作会覆盖原有的数据。
        /// </summary>
        public void Read()
        {
            PersistentDataIO.ReadOverwrite(this);
        }
    }
}
