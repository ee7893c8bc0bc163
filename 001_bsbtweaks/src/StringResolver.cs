using System;

// The texts of the program's string table are not among its sources: each lookup answers
// String.Empty, as ItemLabels' own empty constructor does.
internal static class StringResolver
{
	internal static string Lookup(int id)
	{
		return String.Empty;
	}
}
