// Stand-in for the NativeShare plug-in: records and prints each share, opens no share sheet.
using System;
using System.Collections.Generic;

public static class NativeShare
{
    public static readonly List<(string text, string path, string mimeType)> Shares = new List<(string, string, string)>();

    public static void Share(string body, string filePath, string url, string subject, string mimeType, bool chooser, string chooserText)
    {
        Shares.Add((body, filePath, mimeType));
        Console.WriteLine("[NativeShare] " + mimeType + " " + filePath + " \"" + body + "\"");
    }
}
