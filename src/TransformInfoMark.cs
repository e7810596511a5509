/*
 * Records this object's local position, rotation and scale at Start and writes them back on
 * ResetTransform, so reused props return to their starting pose.
 */
using UnityEngine;

/// <summary>
/// 记录脚本挂载对象的 物理坐标、旋转、缩放组件的数值信息;
/// 方便 复用道具 还原位置与初始状态信息;
/// </summary>
public class TransformInfoMark : MonoBehaviour
{
    private Vector3 _position;
    public Vector3 DefaultPosition
    {
        get
        {
            return this._position;
        }
    }
    private Quaternion _rotation;
    public Quaternion DefaultRotation
    {
        get
        {
            return this._rotation;
        }
    }
    private Vector3 _scale;
    public Vector3 DefaultScale
    {
        get
        {
            return this._scale;
        }
    }

	// Use this for initialization
	void Start ()
	{
        // Before Start has run these fields are all zero, so an earlier ResetTransform would zero
        // the position and scale.
        _position = transform.localPosition;
        _rotation = transform.localRotation;
        _scale = transform.localScale;
 	}

    public void ResetTransform()
    {
        transform.localPosition = this.DefaultPosition;
        transform.localScale = this.DefaultScale;
        transform.localRotation = this.DefaultRotation;
    }
}
