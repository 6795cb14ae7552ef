/// <summary>
/// プレイヤー操作
/// </summary>
public class PlayerController
{
	/// <summary>
	/// Hit attributes as HitAttribute.eHitAttribute numbers them: from the king's warp on, the
	/// attributes are not ground; the jump trigger is the one among them that still counts.
	/// </summary>
	public enum HitAttribute
	{
		SIDERAIL_POST_START = global::HitAttribute.eHitAttribute.KingWarp,
		JUMP_TRIGGER = global::HitAttribute.eHitAttribute.Jump,
	}
}
