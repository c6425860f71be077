/*
 * Lists stage kinds, and NONE is 0, so an unset EStageType reads as NONE.
 */
namespace MainGame.Stage
{

	/// <summary>
	/// 阶段类型
	/// </summary>
	public enum EStageType
	{
		NONE,
		/// <summary>
		/// 初始状态
		/// </summary>
		INIT,
		MAIN,
	}
}
