/*
 * Lets a game object carry one sprite reference set in the inspector.
 */
using UnityEngine;

public class SpriteHolder : MonoBehaviour
{
	[SerializeField]
	public Sprite sprite = null;
}
