using UnityEngine;

namespace PriviRio.Framework
{
    /// <summary>
    /// 一个MVP数据结构。
    /// </summary>
    public interface IModel
    {
        /// <summary>
        /// 清除数据。
        /// </summary>
        void Dispose();
    }
}
