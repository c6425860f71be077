namespace MainGame
{
	/// <summary>
	/// 音效的统一ID编号
	/// 前三位是 audios文件夹中具体分类的做三位数
	/// 右四位是序号排列
	/// </summary>
	static class AudioIDs
	{
		/// <summary>
		/// 按钮
		/// </summary>
		public const int BUTTON = 7200000;
		/// <summary>
		/// 购买
		/// </summary>
		public const int BUY_COIN = 7200001;
		/// <summary>
		/// 获得金币
		/// </summary>
		public const int GOT_COIN = 7200004;
		/// <summary>
		/// 砸中中间
		/// </summary>
		public const int BREAK_CENTER = 7200003;
		/// <summary>
		/// 砸中非中间
		/// </summary>
		public const int BREAK_NON_CENTER = 7200002;
		/// <summary>
		/// 吃金币3
		/// </summary>
		public const int EAT_COIN_3 = 7200009;
		/// <summary>
		/// 吃金币2
		/// </summary>
		public const int EAT_COIN_2 = 7200010;
		/// <summary>
		/// 吃金币1
		/// </summary>
		public const int EAT_COIN_1 = 7200011;


		/// <summary>
		/// 骑上自己的骑兽
		/// </summary>
		public const int RIDE_JUMP = 7200015;
		/// <summary>
		/// 吃鱼
		/// </summary>
		public const int EAT_FISH = 7200018;
		/// <summary>
		/// 吃体力
		/// </summary>
		public const int EAT_ENERGY = 7200019;

		/// <summary>
		/// 骑上展示骑兽
		/// </summary>
		public const int RIDE_SHOW = 7200020;

		/// <summary>
		/// 把两个骑兽合为一个
		/// </summary>
		public const int MERGE_RIDE = 7200017;
		/// <summary>
		/// 打开宝箱
		/// </summary>
		public const int OPEN_CHEST = 7200016;


		/// <summary>
		/// 游戏结束
		/// </summary>
		public const int GAME_OVER = 7200012;
		/// <summary>
		/// 新的纪录
		/// </summary>
		public const int NEW_SCORE = 7200021;



		/// <summary>
		/// 游戏背景歌曲
		/// </summary>
		public const int GAME_BG = 7200013;
		/// <summary>
		/// 死亡时的背景音乐
		/// </summary>
		public const int DEAD_BG = 7200014;

		/// <summary>
		/// 障碍检查通过
		/// </summary>
		public const int CHECK_POINT = 7200039;


	}
}
