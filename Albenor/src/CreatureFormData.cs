/*
 * Serializable snapshots of Unity scene objects, plus creature and animation descriptors.
 * GetGameObjectData captures the static flag, tag, layer, local transform, the renderers of the
 * object and its children, and its own collider. Each component snapshot derives from
 * AlbenorComponentDataBase and writes its values back through ApplyTo, which does nothing when the
 * target has the wrong type. Only box and capsule colliders are captured. The remaining classes
 * hold body part resource names, bone names and legacy animation lists, some of them kept in the
 * XML set containers.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 异常:请求了一个Form所没有的Data
/// </summary>
public class InvalidDataRequestException : Exception
{
	/// <summary>
	/// {0} receives the form's ToString text and {1} the requested id.
	/// </summary>
	protected const string exceptionMessageFormat = "DataForm {0} DO NOT have data {1}";

	public InvalidDataRequestException(AAlbenorDataForm form, int requestId)
		: base(string.Format(exceptionMessageFormat, form.ToString(), requestId))
	{}
}


public class CreatureCorporalityElementData
{
	public string bodypartName;
	public string resName;
	public CreatureCorporalityElementData(string partName, string resName)
	{
		bodypartName = partName;
		this.resName = resName;
	}
}

/// <summary>
/// 生物类
/// </summary>
public class AlbenorCreatureData
{
	public CreatureType ctype;

	/// <summary>
	/// Body Data
	/// </summary>
	public int bipId;
	/// <summary>
	/// Each element pairs a body part name with a resource name.
	/// </summary>
	public CreatureCorporalityElementData[] initBodyparts;

}

/// <summary>
/// 编辑器用,包围盒信息
/// </summary>
[System.Serializable]
public class AlbenorColliderData : AlbenorComponentDataBase
{
	public ColliderType type;

	public bool isTrigger;

	/// <summary>
	/// With the size below, the defaults describe a unit box centred on the local origin.
	/// </summary>
	public UnityEngine.Vector3 center = UnityEngine.Vector3.zero;

	public UnityEngine.Vector3 size = new UnityEngine.Vector3(1, 1, 1);

	/// <summary>
	/// Radius, height and direction are filled only for capsules; direction is the Unity capsule
	/// axis index, where 0 is X, 1 is Y and 2 is Z.
	/// </summary>
	public float radius;

	public float height;

	public int direction;

	public static AlbenorColliderData GetColliderData(UnityEngine.Collider collider)
	{
		if (collider == null) return null;

		AlbenorColliderData colliderdata = new AlbenorColliderData();

		// The collider type is found by casting: box is tested first, then capsule.
		var boxCollider = collider as UnityEngine.BoxCollider;
		if (boxCollider != null)
		{
			colliderdata.type = ColliderType.Box;
			colliderdata.isTrigger = boxCollider.isTrigger;
			colliderdata.center = boxCollider.center;
			colliderdata.size = boxCollider.size;
			return colliderdata;
		}

		var capsuleCollider = collider as UnityEngine.CapsuleCollider;
		if (capsuleCollider != null)
		{
			colliderdata.type = ColliderType.Capsule;
			colliderdata.isTrigger = capsuleCollider.isTrigger;
			colliderdata.center = capsuleCollider.center;
			colliderdata.radius = capsuleCollider.radius;
			colliderdata.height = capsuleCollider.height;
			colliderdata.direction = capsuleCollider.direction;
			return colliderdata;
		}

		// Any other collider type, such as a sphere or mesh collider, yields null, so the
		// GameObject snapshot then holds no collider.
		return null;
	}

	public override void ApplyTo(UnityEngine.Component targetComponent)
	{
		if (targetComponent == null) return;

		UnityEngine.BoxCollider boxCollider = targetComponent as UnityEngine.BoxCollider;
		// Both the component type and the stored type must match; for example, box data applied to
		// a CapsuleCollider changes nothing.
		if (boxCollider != null && this.type == ColliderType.Box)
		{
			boxCollider.isTrigger = this.isTrigger;
			boxCollider.center = this.center;
			boxCollider.size = this.size;
			return;
		}

		UnityEngine.CapsuleCollider capsuleCollider = targetComponent as UnityEngine.CapsuleCollider;
		if (capsuleCollider != null && this.type == ColliderType.Capsule)
		{
			capsuleCollider.isTrigger = this.isTrigger;
			capsuleCollider.center = this.center;
			capsuleCollider.radius = this.radius;
			capsuleCollider.height = this.height;
			capsuleCollider.direction = this.direction;
			return;
		}

		return;
	}
}


public abstract class AlbenorComponentDataBase
{
	public abstract void ApplyTo(UnityEngine.Component targetComponent);
}

[System.Serializable]
public class AlbenorGameObjectData
{
	public bool isStatic;

	public string tag;

	public int layer;

	public AlbenorTransformData transform;

	public List<AlbenorRendererData> renderer;

	public AlbenorColliderData collider;

	public static AlbenorGameObjectData GetGameObjectData(UnityEngine.GameObject original)
	{
		// A null original gives a default data object instead of null.
		AlbenorGameObjectData GoData = new AlbenorGameObjectData();
		if (original != null)
		{
			GoData.isStatic = original.isStatic;
			GoData.tag = original.tag;
			GoData.layer = original.layer;
			GoData.transform = AlbenorTransformData.GetTransformData(original.transform);
			// Covers the object's own renderers and those of its children, in
			// GetComponentsInChildren order.
			GoData.renderer = AlbenorRendererData.GetRendererData(original.GetComponentsInChildren<UnityEngine.Renderer>());
			// Only the collider on the object itself is captured, not those on children.
			GoData.collider = AlbenorColliderData.GetColliderData(original.GetComponent<UnityEngine.Collider>());
		}
		return GoData;
	}
}

[System.Serializable]
public class AlbenorRendererData : AlbenorComponentDataBase
{
	public bool castShadows;

	public bool receiveShadows;

	public int lightmapIndex;
	public UnityEngine.Vector4 lightmapTilingOffset;

	public static List<AlbenorRendererData> GetRendererData(UnityEngine.Renderer[] originalRenderer)
	{
		if (originalRenderer == null) return null;

		List<AlbenorRendererData> sRendererData = new List<AlbenorRendererData>();
		foreach (UnityEngine.Renderer renderer in originalRenderer)
		{
			AlbenorRendererData rendererData = new AlbenorRendererData();
			sRendererData.Add(rendererData);
			rendererData.castShadows = renderer.castShadows;
			rendererData.receiveShadows = renderer.receiveShadows;
			rendererData.lightmapIndex = renderer.lightmapIndex;
			// The renderer's lightmapScaleOffset is stored under the field named
			// lightmapTilingOffset and restored from it in ApplyTo.
			rendererData.lightmapTilingOffset = renderer.lightmapScaleOffset;
		}
		return sRendererData;
	}

	public override void ApplyTo(UnityEngine.Component targetComponent)
	{
		UnityEngine.Renderer renderder = targetComponent as UnityEngine.Renderer;
		if (renderder == null) return;

		renderder.castShadows = this.castShadows;
		renderder.receiveShadows = this.receiveShadows;
		renderder.lightmapIndex = this.lightmapIndex;
		renderder.lightmapScaleOffset = this.lightmapTilingOffset;
	}
}

[System.Serializable]
public class AlbenorTransformData : AlbenorComponentDataBase
{
	public UnityEngine.Vector3 localPosition;

	public UnityEngine.Quaternion localRotation;

	/// <summary>
	/// Reads and writes localRotation through Quaternion.eulerAngles; the angles read back can
	/// differ from those set yet describe the same rotation.
	/// </summary>
	public UnityEngine.Vector3 localEulaRotation
	{
		get { return this.localRotation.eulerAngles; }
		set { this.localRotation.eulerAngles = value; }
	}

	public UnityEngine.Vector3 localScale;

	public static AlbenorTransformData GetTransformData(UnityEngine.Transform originalTransform)
	{
		if (originalTransform == null) return null;

		AlbenorTransformData transformData = new AlbenorTransformData();
		transformData.localPosition = originalTransform.localPosition;
		transformData.localRotation = originalTransform.localRotation;
		transformData.localScale = originalTransform.localScale;
		return transformData;
	}

	public override void ApplyTo(UnityEngine.Component targetComponent)
	{
		// A component that is not a Transform is left untouched.
		UnityEngine.Transform transform = targetComponent as UnityEngine.Transform;
		if (transform == null) return;

		transform.localPosition = this.localPosition;
		transform.localRotation = this.localRotation;
		transform.localScale = this.localScale;
	}
}


public class BodyElementBoneInfo : UnityEngine.MonoBehaviour, System.Collections.IEnumerable
{
	public string[] bonesInfo;

	public string rootBone;

	#region IEnumerable implement

	/// <summary>
	/// Hands back the bonesInfo array's enumerator, so a foreach over the component yields each
	/// bone name string.
	/// </summary>
	public System.Collections.IEnumerator GetEnumerator()
	{
		return this.bonesInfo.GetEnumerator();
	}
	#endregion
}

public class LagecyAnimSet : SetDataBase
{
	public System.Collections.Generic.List<string> AnimNameList = new System.Collections.Generic.List<string>();
	public System.Collections.Generic.List<int> AnimLogicIndexList = new System.Collections.Generic.List<int>();
}

public class LagecyAnimSetsData : XmlSetsDataBase<LagecyAnimSet>
{
}


public class LagecyCreatureAnimData : UnityEngine.MonoBehaviour
{
	public string AnimSetName;
	public System.Collections.Generic.List<AnimClipData> LagecyAnimList;

}

[System.Serializable]
public class AnimClipData
{
	/// <summary>
	/// Each entry pairs a clip with an integer logic type.
	/// </summary>
	public UnityEngine.AnimationClip animClip;

	public int animLogicType;

}
