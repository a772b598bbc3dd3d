using UnityEngine;

/// <summary>
/// Tiled Sprite is similar to Sliced Sprite, except the frame is tiled seamlessly instead of stretching.
/// </summary>

[ExecuteInEditMode]
public class UITiledSprite : UISlicedSprite
{
	/// <summary>
	/// The only change from the sliced sprite is the type reported here.
	/// </summary>
	public override Type type { get { return Type.Tiled; } }
}
