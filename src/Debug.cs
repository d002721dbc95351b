namespace KJ
{
	/// <summary>
	///	The framework's log, written to the engine's log with its colour as a tag.
	/// </summary>
	public static class Debug
	{
		public static void Log(object message)
		{
			UnityEngine.Debug.Log(message);
		}

		public static void Log(object message, DColor color)
		{
			UnityEngine.Debug.Log("[" + color + "] " + message);
		}

		public static void LogHeader(string header, object message, DColor color)
		{
			UnityEngine.Debug.Log("[" + color + "] " + header + ": " + message);
		}
	}
}
