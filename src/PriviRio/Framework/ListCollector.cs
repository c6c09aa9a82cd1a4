using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace PriviRio.Framework
{
    /// <summary>
    /// 一个List的数据模型。
    /// </summary>
    public class ListCollector<T> : IModel
    {
        /// <summary>
        /// 集合。
        /// </summary>
        private List<T> mList = new List<T>();

        /// <summary>
        /// 添加一个数据。
        /// </summary>
        /// <param name="item">数据。</param>
        public void Add(T item)
        {
            this.mList.Add(item);
        }

        /// <summary>
        /// 在指定位置插入一个数据。
        /// </summary>
        /// <param name="index">下标。</param>
        /// <param name="item">数据。</param>
        public void Insert(int index, T item)
        {
            this.mList.Insert(index, item);
        }

        /// <summary>
        /// 移除一个数据。
        /// </summary>
        /// <param name="index">下标。</param>
        public void RemoveAt(int index)
        {
            this.mList.RemoveAt(index);
        }

        /// <summary>
        /// 移除一个数据。
        /// </summary>
        /// <param name="item">数据。</param>
        public void Remove(T item)
        {
            this.mList.Remove(item);
        }

        /// <summary>
        /// 清空所有元素。
        /// </summary>
        public void Clear()
        {
            this.mList.Clear();
        }

        /// <summary>
        /// 获取元素数量。
        /// </summary>
        public int Count
        {
            get
            {
                return this.mList.Count;
            }
        }

        /// <summary>
        /// 获取指定索引的元素。
        /// </summary>
        /// <param name="index">索引。</param>
        /// <returns>元素（可能是null）。</returns>
        public T this[int index]
        {
            get
            {
                return this.mList[index];
            }
        }

        /// <summary>
        /// 设置一个数据源。
        /// 这方法并不会复制值。
        /// </summary>
        /// <param name="value">数据源。</param>
        public void SetDataSource(ref List<T> value)
        {
            // The list is shared, not copied: later changes through either reference show in both,
            // and a null value makes every later call throw.
            this.mList = value;
        }

        /// <summary>
        /// 从JSON指定的键名来获取数据。
        /// 找到数据时，会以其替换当前集合。
        /// 因此，仅在初始化阶段调用此方法。
        /// </summary>
        /// <typeparam name="T2">JSON对应的数据类型。</typeparam>
        /// <param name="json">JSON文本。</param>
        /// <param name="listKey">集合字段的名称。</param>
        public void FromJson<T2>(string json, string listKey) where T2 : class, new()
        {
            // JsonUtility writes only public or SerializeField fields, so listKey must name a
            // public field of T2, because GetField with no binding flags finds only public
            // instance fields.
            T2 data = JsonUtility.FromJson<T2>(json);

            FieldInfo fi = data.GetType().GetField(listKey);
            if (fi != null)
            {
                object objList = fi.GetValue(data);
                // Only List<T> or T[] is taken; any other field type, or a null field, leaves the
                // current list untouched without an error.
                if (objList is List<T>)
                    mList = objList as List<T>;
                else if (objList is T[])
                    mList = new List<T>(objList as T[]);
            }

            data = null;
        }

        public void Dispose()
        {
            // After Dispose the list is null, so the object cannot be reused.
            this.mList.Clear();
            this.mList = null;
        }
    }
}
