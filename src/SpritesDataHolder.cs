/*
 * Lets a game object carry one SpritesData reference from the inspector.
 */
using UnityEngine;

public class SpritesDataHolder : MonoBehaviour
{
	[SerializeField]
	public SpritesData spritesData = null;
}
