// Stand-in for the SpriteMask plug-in: keeps its settings; nothing is drawn.
using UnityEngine;

public class SpriteMask : MonoBehaviour
{
	public enum Type { Rectangle, Sprite, None }
	public Type type;
	public Vector2 size;
	public Vector2 pivot;
	public void updateSprites() { }
}
