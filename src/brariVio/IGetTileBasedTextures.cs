/*
 * Declares a single method that returns tile textures as a List of Texture2D.
 */
using System.Collections.Generic;
using UnityEngine;

namespace brariVio
{
	public interface IGetTileBasedTextures
	{
		List<Texture2D> GetAllTileTextures();
	}
}
