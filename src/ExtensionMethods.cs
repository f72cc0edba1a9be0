/*
 * Transform and UIPanel helpers that each change one component of a position, scale, rotation or
 * clip range. Each method reads the whole vector, changes one field and writes the vector back.
 * Vector3 and Vector4 are structs, so the property getter returns a copy. Setting a field on that
 * copy directly would not change the object, and C# rejects it.
 */
using UnityEngine;

public static class ExtensionMethods
{
	public static void SetLocalPositionX(this Transform t, float x)
	{
		Vector3 v = t.localPosition;
		v.x = x;
		t.localPosition = v;
	}

	public static void SetLocalPositionY(this Transform t, float y)
	{
		Vector3 v = t.localPosition;
		v.y = y;
		t.localPosition = v;
	}

	public static void SetPositionY(this Transform t, float y)
	{
		Vector3 v = t.position;
		v.y = y;
		t.position = v;
	}

	public static void SetLocalScaleX(this Transform t, float x)
	{
		Vector3 v = t.localScale;
		v.x = x;
		t.localScale = v;
	}

	public static void SetLocalScaleY(this Transform t, float y)
	{
		Vector3 v = t.localScale;
		v.y = y;
		t.localScale = v;
	}

	public static void SetEulerAnglesZ(this Transform t, float z)
	{
		Vector3 v = t.eulerAngles;
		v.z = z;
		t.eulerAngles = v;
	}

	public static void SetLocalEulerAnglesZ(this Transform t, float z)
	{
		Vector3 v = t.localEulerAngles;
		v.z = z;
		t.localEulerAngles = v;
	}

	public static void SetClipRangeX(this UIPanel panel, float x)
	{
		Vector4 v = panel.clipRange;
		v.x = x;
		panel.clipRange = v;
	}

	public static void SetClipRangeY(this UIPanel panel, float y)
	{
		Vector4 v = panel.clipRange;
		v.y = y;
		panel.clipRange = v;
	}
}
