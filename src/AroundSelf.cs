/*
 * Rotates this object around a center point about one fixed axis each time Update_Event is called,
 * then pins its local z to 0. Start sets the axis from the chosen enum pair, using either this
 * object's own axes at that moment or the world axes. bCenter can flip the sign of the speed, and
 * fever state from GameIngView doubles each step.
 */
using UnityEngine;

public class AroundSelf : MonoBehaviour
{
    /// <summary>
    /// 公自转类型
    /// </summary>
    public enum AroundType
    {
        Self,
        World,
    }
    /// <summary>
    /// 轴向
    /// </summary>
    public enum AroundValue
    {
        /// <summary>
        /// z
        /// </summary>
        Forward,
        /// <summary>
        /// -z
        /// </summary>
        Back,
        /// <summary>
        /// y
        /// </summary>
        Up,
        /// <summary>
        /// -y
        /// </summary>
        Down,
        /// <summary>
        /// x
        /// </summary>
        Right,
        /// <summary>
        /// -x
        /// </summary>
        Left
    }

    /// <summary>
    /// The rotation axis, chosen once in Init and never refreshed, so later turns of the object do
    /// not move a Self axis.
    /// </summary>
    private Vector3 vector3 = Vector3.forward;
    /// <summary>
    /// 速度
    /// </summary>
    [SerializeField]
    private int speed;
    /// <summary>
    /// 圆心
    /// </summary>
    [SerializeField]
    private Transform center;
    /// <summary>
    /// 公自转类型
    /// </summary>
    [SerializeField]
    private AroundType aroundType;
    /// <summary>
    /// 参考轴向
    /// </summary>
    [SerializeField]
    private AroundValue aroundValue;
    /// <summary>
    /// 速度基值
    /// </summary>
    private int _baseValue;

    /// <summary>
    /// true gives +speed and false gives -speed, which reverses the direction; Start resets it to
    /// +speed.
    /// </summary>
    public bool bCenter
    {
        set
        {
            if (value)
            {
                _baseValue = speed;
            }
            else
            {
                _baseValue = -speed;
            }
        }
    }

    void Start()
    {
        _baseValue = speed;
        if (null == center)
        {
            // With no center assigned, the object turns about its own position and so spins in
            // place.
            center = transform;
        }
        Init();
    }

    private void Init()
    {
        // Self reads the transform's current axes, so a rotated object gets rotated axes; World
        // uses the fixed unit vectors.
        switch (aroundType)
        {
            case AroundType.Self:
                switch (aroundValue)
                {
                    case AroundValue.Forward:
                        vector3 = transform.forward; break;
                    case AroundValue.Back:
                        vector3 = -transform.forward; break;
                    case AroundValue.Up:
                        vector3 = transform.up; break;
                    case AroundValue.Down:
                        vector3 = -transform.up; break;
                    case AroundValue.Right:
                        vector3 = transform.right; break;
                    case AroundValue.Left:
                        vector3 = -transform.right; break;
                }
                break;

            case AroundType.World:
                switch (aroundValue)
                {
                    case AroundValue.Forward:
                        vector3 = Vector3.forward; break;
                    case AroundValue.Back:
                        vector3 = Vector3.back; break;
                    case AroundValue.Up:
                        vector3 = Vector3.up; break;
                    case AroundValue.Down:
                        vector3 = Vector3.down; break;
                    case AroundValue.Right:
                        vector3 = Vector3.right; break;
                    case AroundValue.Left:
                        vector3 = Vector3.left; break;
                }
                break;
        }
    }

    public void Update_Event()
    {
        float _value = _baseValue;
        if (null != GameIngView.I)
        {
            _value = GameIngView.I.isFeverState ? _baseValue * 2 : _baseValue;
        }
        // The angle in degrees per call is -ienable times the value; for example, speed 2 in fever
        // gives -4 times ienable.
        transform.RotateAround(center.position, vector3, -GameIngUtils.ienable * _value);
        var _pos = transform.localPosition;
        // Keeps the object in its parent's z = 0 plane and drops any depth drift from the
        // rotation.
        _pos.z = 0;
        transform.localPosition = _pos;
    }
}
