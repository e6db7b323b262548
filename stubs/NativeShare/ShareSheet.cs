// Stand-in for the phone's share sheet, a device: it prints the text it is handed.

using UnityEngine;

public static class ShareSheet
{
	public static void Show (string text)
	{
		Engine.Print ("share sheet: " + text);
	}
}
