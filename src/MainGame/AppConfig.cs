/*
 * Holds the advertising app, banner, interstitial and rewarded identifiers and the no-ads product
 * identifier as constants, read without any instance.
 */
using UnityEngine;

namespace MainGame
{
	// 广告id独立出来
	internal static class AppConfig
	{
		public const string appID = "ca-app-pub-0000000000000000~0000000000";
		public const string bannerID = "ca-app-pub-0000000000000000/0000000001";
		public const string interstitialID = "ca-app-pub-0000000000000000/0000000002";
		public const string rewardID = "ca-app-pub-0000000000000000/0000000003";
		public const string noadsID = "selnera_pull_jump_002";
	}
}
