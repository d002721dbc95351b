// Stand-in for the UniPasteBoard clipboard plug-in: keeps the copied text in memory for the host's
// paste, as the device's clipboard would.
public static class UniPasteBoard
{
	private static string clipboard = string.Empty;

	public static void SetClipBoardString(string text) { clipboard = text; }

	public static string GetClipBoardString() { return clipboard; }
}
