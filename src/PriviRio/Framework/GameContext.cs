using System.Collections.Generic;
using UnityEngine;

namespace PriviRio.Framework
{
    /// <summary>
    /// 游戏上下文。
    /// </summary>
    public class GameContext : GameContextBase<string>
    {
        /// <summary>
        /// Created lazily on first access with no locking, so the first access is expected on a
        /// single thread such as Unity's main thread.
        /// </summary>
        private static GameContext mInst;
        public static GameContext Inst
        {
            get
            {
                if (mInst == null)
                    mInst = new GameContext();
                return mInst;
            }
        }

        private GameContext() { }
    }

    public class GameContextBase<TKey>
    {
        /// <summary>
        /// 获取一个已注册的MVP。
        /// </summary>
        /// <typeparam name="T">MVP接口类型。</typeparam>
        /// <param name="key">键名。</param>
        /// <returns>
        ///  调用成功返回已找到的MVP接口对象，否则返回null。
        /// </returns>
        public T Get<T>(TKey key) where T : IModel
        {
            // Always returns default(T) whatever the key; registered models are reached only
            // through GetModel.
            return default(T); // 表示无返回任何结果
        }

        /// <summary>
        /// Also always returns default(T); there is no lookup by type.
        /// </summary>
        public T Get<T>() where T : IModel
        {
            return default(T); // 表示无返回任何结果
        }

        /// <summary>
        /// 注册一个MVP。
        /// </summary>
        /// <typeparam name="T">MVP类型。</typeparam>
        /// <param name="key">键名。</param>
        /// <param name="mvp">MVP对象。</param>
        public void Register<T>(TKey key, T mvp)
        {
            // 表示无注册实际实例
        }

        /// <summary>
        /// 注销一个MVP。
        /// </summary>
        /// <param name="key">键名。</param>
        public void Unregister(TKey key)
        {
            // 表示无注册实际实例
        }

        /// <summary>
        /// 解析一个表示器。
        /// </summary>
        /// <typeparam name="T">表示器类型。</typeparam>
        /// <returns>调用成功则返回注册的实例，否则返回默认值。</returns>
        public T ResolvePresenter<T>()
        {
            // Always returns default(T), and Register, Unregister, RecyclePresenter and Resolve
            // keep nothing, so presenters cannot be resolved back.
            return default(T); // 表示无返回任何结果
        }

        /// <summary>
        /// 回收一个表示器。
        /// </summary>
        /// <param name="presenter">表示器。</param>
        public void RecyclePresenter(IPresenter presenter)
        {
            // 表示无注册实际实例
        }

        public void Resolve<T>(T target)
        {
            // 表示无注册实际实例
        }

        //--------------------

        /// <summary>
        /// 获取一个数据模型。
        /// </summary>
        /// <param name="key">键名。</param>
        /// <returns>
        ///  调用成功返回已找到的模型数据对象，否则返回null。
        /// </returns>
        public T GetModel<T>(TKey key) where T : IModel
        {
            // The cast throws InvalidCastException when the key holds a model of another type; a
            // missing key gives null for class types.
            return this.modelDict.ContainsKey(key) ? (T)modelDict[key] : default(T);
        }

        /// <summary>
        /// 注册一个数据模型。
        /// </summary>
        /// <param name="key">键名。</param>
        /// <param name="model">数据模型对象。</param>
        public void RegisterModel<T>(TKey key, T model) where T : IModel
        {
            // Registering an existing key replaces the old model without calling Dispose on it, so
            // the caller owns the old instance.
            if (!this.modelDict.ContainsKey(key))
                this.modelDict.Add(key, model);
            else
                this.modelDict[key] = model;
        }

        /// <summary>
        /// 注销一个数据模型。
        /// </summary>
        /// <param name="key">键名。</param>
        public void UnregisterModel(TKey key)
        {
            if (this.modelDict.ContainsKey(key))
                this.modelDict.Remove(key);
        }

        /// <summary>
        /// 数据模型的字典索引映射。
        /// </summary>
        private Dictionary<TKey, IModel> modelDict = new Dictionary<TKey, IModel>();

        //--------------------

        /// <summary>
        /// 获取一个Unity组件。
        /// </summary>
        /// <typeparam name="T">组件类型。</typeparam>
        /// <param name="key">键名。</param>
        /// <returns>调用成功返回已找到的组件，否则返回null。</returns>
        public T GetComponent<T>(TKey key) where T : UnityEngine.Component
        {
            // Same cast rule as GetModel; a component that Unity has destroyed is still returned,
            // and it compares equal to null under Unity's rules.
            return this.compDict.ContainsKey(key) ? (T)compDict[key] : default(T);
        }

        /// <summary>
        /// 注册一个Unity组件。
        /// </summary>
        /// <typeparam name="T">组件类型。</typeparam>
        /// <param name="key">键名。</param>
        /// <param name="comp">组件对象。</param>
        public void RegisterComponent<T>(TKey key, T comp) where T : UnityEngine.Component
        {
            // Components are held by reference until unregistered, so a destroyed object stays in
            // this map until UnregisterComponent is called.
            if (!this.compDict.ContainsKey(key))
                this.compDict.Add(key, comp);
            else
                this.compDict[key] = comp;
        }

        /// <summary>
        /// 注销一个Unity组件。
        /// </summary>
        /// <param name="key">键名。</param>
        public void UnregisterComponent(TKey key)
        {
            if (this.compDict.ContainsKey(key))
                this.compDict.Remove(key);
        }

        /// <summary>
        /// Unity组件的字典索引映射。
        /// </summary>
        private Dictionary<TKey, UnityEngine.Component> compDict = new Dictionary<TKey, UnityEngine.Component>();
    }
}
