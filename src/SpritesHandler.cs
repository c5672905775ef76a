/*
 * Looks up a sprite by name across several SpritesData sets and puts it on a UI Image.
 */
using UnityEngine;
using UnityEngine.UI;
using FireEngine;

public class SpritesHandler
{
	public static bool SetSprite(SpritesData[] spritesData, Image image, string spriteName)
	{
		if (image == null)
		{
			Debugger.LogWarning("Image is null");
			return false;
		}

		if (string.IsNullOrEmpty(spriteName))
		{
			return false;
		}

		if (spritesData is null || spritesData.Length == 0)
		{
			return false;
		}

		Sprite sprite = null;
		Material material = null;
		bool ret = false;
		// Searches from the last set back, so a later set wins when names repeat.
		for (int i = spritesData.Length - 1; i >= 0; --i)
		{
			if (spritesData[i] == null)
				continue;

			ret = spritesData[i].Find(spriteName, out sprite, out material);
			if (ret)
			{
				image.sprite = sprite;
				return ret;
			}
		}

		// With no match, the image gets whatever sprite holds, which is null when every set is
		// null.
		image.sprite = sprite;

		return false;
	}
}
