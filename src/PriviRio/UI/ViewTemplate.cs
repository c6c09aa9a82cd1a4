/*
 * Serializable data describing UI views. ViewTemplateList wraps the list of entries. Each
 * ViewTemplate holds a name, a prefab RectTransform, a view type defaulting to Screen, preload and
 * cache flags, a sorting order and an inspector foldout flag.
 */
using UnityEngine;
using System.Collections.Generic;
using PriviRio.Common;
using UnityEngine.UI;
using System;

namespace PriviRio.UI {
    [System.Serializable]
    public class ViewTemplateList {
        [SerializeField]
        private List<ViewTemplate> m_ViewTemplates;

        public List<ViewTemplate> ViewTemplates
        {
            get
            {
                return m_ViewTemplates;
            }
            set
            {
                this.m_ViewTemplates = value;
            }
        }


        /// <summary>
        /// Starts with an empty list, so ViewTemplates is not null on a new instance.
        /// </summary>
        public ViewTemplateList() {
            ViewTemplates = new List<ViewTemplate>();
        }
    }

    [System.Serializable]
    public class ViewTemplate {
        public string name;
        // 对应的prefab资源
        public RectTransform value;

        // 界面类型
        public ViewType type = ViewType.Screen;

        // 是否预加载该prafab
        public bool preload = false;

        //active == false, 那下次show 重新 Load prefab
        // 是否缓存（未实现）
        public bool cache = false;

        public int sortingOrder = 0;

        public bool inspMoreOpened = false;
    }
}
