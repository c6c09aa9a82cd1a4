/*
 * Holds one value as text in v, with bindt recording which setter wrote it last; each getter
 * parses v by itself and ignores bindt, so a value can be read through a different accessor than
 * the one that set it.
 */
using UnityEngine;

namespace PriviRio.Framework
{
    /// <summary>
    /// 一个变量。
    /// </summary>
    [System.Serializable]
    public class Variant
    {
        [SerializeField]
        private BindingType bindt = BindingType.None; // 绑定的类型

        public int AsInt
        {
            get
            {
                int data = 0;
                // Text that is null or not a whole number, such as "2.5", leaves data at 0.
                int.TryParse(this.v, out data);
                return data;
            }
            set
            {
                // ToString uses the current culture.
                this.v = value.ToString();
                this.bindt = BindingType.Int;
            }
        }

        public string AsString
        {
            get
            {
                return this.v;
            }
            set
            {
                this.v = value;
                this.bindt = BindingType.String;
            }
        }

        public bool AsBool
        {
            get
            {
                bool data = false;
                // bool.TryParse ignores letter case, so "True" also reads as true; any other text
                // reads as false.
                bool.TryParse(this.v, out data);
                return data;
            }
            set
            {
                this.v = (value) ? "true" : "false";
                this.bindt = BindingType.Bool;
            }
        }

        public float AsFloat
        {
            get
            {
                // Example: text saved under a culture with a decimal comma, such as "1,5", fails
                // the invariant parse because NumberStyles.Float allows no group separator, and
                // the second parse under the current culture then reads it.
                float data = 0f;
                // Written in the invariant culture; text saved earlier in the device's culture still reads.
                if (!float.TryParse(this.v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out data))
                    float.TryParse(this.v, out data);
                return data;
            }
            set
            {
                this.v = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                this.bindt = BindingType.Float;
            }
        }

        public Color AsColor
        {
            get
            {
                return Color.white;
            }
            set
            {
                this.bindt = BindingType.HexColor;
            }
        }

        /// <summary>
        /// 字符串（String），记录存储的整数、浮点数、字符串、布尔值。
        /// </summary>
        public string v;

        /// <summary>
        /// 绑定类型。
        /// 描述数据的类型。
        /// </summary>
        public enum BindingType
        {
            /// <summary>
            /// Unity serializes this enum as its underlying integer, so reordering or inserting
            /// members changes how stored data is labeled.
            /// </summary>
            None,
            Int,
            Float,
            String,
            Bool,
            HexColor
        }
    }
}
