/*
 * Looks up a sprite and its material by name, scanning the serialized list in order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serialized collection of sprites looked up by name.
/// </summary>
public class SpritesData : ScriptableObject
{
	[Serializable]
	public class SpriteInfo
	{
		public string name;
		public Sprite sprite;
		public Material material;
	}

	public List<SpriteInfo> sprites = new List<SpriteInfo>();

	public bool Find(string spriteName, out Sprite sprite, out Material material)
	{
		for (int i = 0; i < sprites.Count; ++i)
		{
			// Null entries are skipped and the first entry with an exactly equal name wins; on a
			// miss both outputs are null.
			if (sprites[i] != null && sprites[i].name == spriteName)
			{
				sprite = sprites[i].sprite;
				material = sprites[i].material;
				return true;
			}
		}
		sprite = null;
		material = null;
		return false;
	}
}
