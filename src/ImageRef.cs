/*
 * Wraps one Texture with a reference count and the real time of its last Ref or UnRef. isUnused is
 * true once the count drops below 1, SortByAccess orders entries from least to most recently
 * touched, and DestoryTexture destroys the texture and clears the field.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ImageRef
{
	public string name;
	private Texture tex;
	public float access;
	public int refCount = 0;

	public ImageRef(string uniqueName, Texture texture)
	{
		name = uniqueName;
		tex = texture;
		access = Time.realtimeSinceStartup;
	}

	public bool isUnused
	{
		get
		{ return (refCount < 1); }
	}

	public bool isNullTexture
	{
		get { return (tex == null); }
	}
	public Texture Ref()
	{
		refCount++;
		access = Time.realtimeSinceStartup;
		return tex;
	}

	public void UnRef()
	{
		refCount--;
		access = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// 摧毁该图片资源
	/// </summary>
	public void DestoryTexture()
	{
		UnityEngine.Object.Destroy(tex);
		tex = null;
	}

	public static int SortByAccess(ImageRef i1, ImageRef i2)
	{
		if (i1.access < i2.access) return -1;
		else if (i1.access > i2.access) return 1;
		return 0;
	}
	public static int SortByName(ImageRef i1, ImageRef i2)
	{
		return string.Compare(i1.name, i2.name);
	}
}
