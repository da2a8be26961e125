/*
 * Moves a new object into the place of an existing one and carries the existing object's 2D
 * colliders over to matching children of the new object. StartSet copies the source's position,
 * scale and rotation to the target and marks the source with an _old suffix. It then reparents
 * each collider under the target child found at the same relative path.
 */
using UnityEngine;

// 将一个GameObject替换成另一个预制体
// 替换后的子精灵里有需要继续赋值的collider的时候，使用本脚本进行一次收集替换进行修改
[ExecuteInEditMode]
public class TargetColliderTransfer : MonoBehaviour {

	[Header("【替换Armature上面的collider，常见用于关卡内，动画替换过后需要进行的操作】")]
	[Header("【Source指已存在的，Target为新创建好的】")]

	public Transform source = null;
	public Transform target = null;

	void Start () {
		// ExecuteInEditMode makes this rename happen in the editor as well.
		name = "[TargetColliderTransfer]";
	}

	// 比如后续要替换collider到目标的gameObject上
	public void StartSet () {
		if (source == null) {
			return;
		}

		if (target != null) {
			target.parent = source.parent;

			target.position = source.position;
			target.localScale = source.localScale;
			target.localRotation = source.localRotation;

			source.name += "_old";

			// Only colliders on active GameObjects are collected, source's own included, since no
			// includeInactive flag is passed.
			Collider2D[] cols = source.GetComponentsInChildren<Collider2D> ();
			foreach (Collider2D col in cols) {
				string path = GetRelativeParentPath (col.transform, source);

				var targetParent = target.Find (path);
				if (targetParent != null) {
					// The collider's whole GameObject is moved, together with any children it has.
					col.transform.parent = targetParent;
					Debug.Log ("修改成功：" + col.name);
				} else {
					Debug.Log ("未找到: " + path);
				}
			}
		}
	}

	/// <summary>
	/// 获得子对象相对于父对象的路径，child与parant为Transform，并且child是parent的子孙
	/// </summary>
	private string GetRelativeParentPath(Transform child,Transform parent)
	{
		// Walks up at most 10 levels and stops at the first ancestor whose name equals the
		// parent's; names are compared, not references. For Hit under source/Body/Arm, the path
		// builds "Arm/", then "Body/Arm/", and the trailing slash is trimmed to "Body/Arm".
		int k=10;//最大允许的路径层级差，即child必须是parent的子孙，且层级绝对值小于k，否则停止执行方法
		string path="";
		Transform trans=child;
		do
		{
			if(trans.parent.name!=parent.name)
			{
				path=trans.parent.name+"/"+path;
				trans=trans.parent;
			}
			else
				break;
		}while(--k>0);
		if(path.Length>0)
			path=path.Substring(0,path.Length-1);
		Debug.Log(path);
		return path;
	}
}
