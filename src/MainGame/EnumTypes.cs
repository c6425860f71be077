/*
 * Declares shared state enums for the game phase, riding, mount form, shop items, chests and chest
 * tiers. Members count up from zero unless one sets a start value.
 */
namespace MainGame
{
	/// <summary>
	/// 游戏的状态
	/// </summary>
	public enum EGameState
	{
		/// <summary>
		/// 准备阶段
		/// </summary>
		READY,
		/// <summary>
		/// 核心游戏状态
		/// </summary>
		GAME,
		/// <summary>
		/// 奖励的界面
		/// </summary>
		REWARD,
		/// <summary>
		/// 游戏结束的状态
		/// </summary>
		OVER,
	}

	public enum EPlayerRideState
	{
		/// <summary>
		/// 没骑兽
		/// </summary>
		NO_RIDE = 0,
		/// <summary>
		/// 腾空时骑兽展示界面（骑左骑右可以切换）
		/// </summary>
		RIDE_SHOW = 1,
		/// <summary>
		/// 骑上的状态
		/// </summary>
		ON_RIDE = 2,
	}

	/// <summary>
	/// 碎片或者是完整形态
	/// </summary>
	public enum ERideState
	{
		/// <summary>
		/// 完整的骑兽
		/// </summary>
		PERFECTIVE,
		/// <summary>
		/// 碎片化的骑兽
		/// </summary>
		FRAGMENT,
	}

	/// <summary>
	/// 商品的类型
	/// </summary>
	public enum EShopItemType
	{
		/// <summary>
		/// 角色外观类型
		/// </summary>
		PLAYER,
		/// <summary>
		/// 骑兽类型
		/// </summary>
		RIDE,
		/// <summary>
		/// 宝箱类型
		/// </summary>
		CHEST
	}

	/// <summary>
	/// 商店选项的保存状态
	/// </summary>
	public enum EShopItemSaveState
	{
		/// <summary>
		/// Starting at 1 makes UNUSED 2, USED 3 and LOCKED 4. The default value 0 matches no
		/// member, so an unset field is none of these.
		/// </summary>
		NEW = 1,
		UNUSED,
		USED,
		/// <summary>
		/// 限时锁住状态的物体状态
		/// </summary>
		LOCKED,
	}

	/// <summary>
	/// 宝箱状态
	/// </summary>
	public enum EChestState
	{
		/// <summary>
		/// 没被打开过
		/// </summary>
		NO_OPEN,
		/// <summary>
		/// 新拿到的
		/// </summary>
		NEW_GET,
		/// <summary>
		/// 正在打开
		/// </summary>
		OPENING,
		/// <summary>
		/// 已经打开过了
		/// </summary>
		OPENED,
	}

	/// <summary>
	/// 宝箱类型
	/// </summary>
	public enum EChestType
	{
		/// <summary>
		/// NORMAL is 1, MIDDLE 2 and HIGH 3, so 0 names no tier.
		/// </summary>
		NORMAL = 1,
		MIDDLE,
		HIGH
	}
}
