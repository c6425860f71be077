/*
 * Tags a JSON node's kind. Numbering starts at 1, so the default 0 matches no member.
 */
using System;

namespace Umeng
{
	//节点类型
	public enum JSONNodeType
	{
		Array = 1,  //数组
		Object = 2, //对象
		String = 3, //字符串
		Number = 4, //数字
		NullValue = 5, //null
		Boolean = 6,  //bool
		None = 7, //无类型
	}
}
