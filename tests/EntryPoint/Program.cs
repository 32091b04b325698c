/*
 * Writes started.txt beside the executable, holding the command-line arguments joined by single
 * spaces.
 */
using System;
using System.IO;

static class Program
{
    static void Main(string[] args)
    {
        File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "started.txt"), string.Join(" ", args));
    }
}
