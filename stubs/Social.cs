// Stand-in for the engine's Social API and Game Center (UnityEngine.SocialPlatforms): only what
// AchievementManager's handlers name, so that they compile. No sign-in service is reached.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
		string id { get; }
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
		public static void ShowDefaultAchievementCompletionBanner(bool value)
		{
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static void LoadAchievements(Action<SocialPlatforms.IAchievement[]> callback)
		{
		}
	}
}
