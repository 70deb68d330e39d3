// Stand-in for the maker's updater program, update.exe, which can't be had. The launcher downloads
// it from the update server and starts it with the names of the components to update; this one
// only records those names in update.log in the current folder and exits.
using System;
using System.IO;

static class Program
{
    static void Main(string[] args)
    {
        File.AppendAllText("update.log", string.Join(" ", args).Trim() + Environment.NewLine);
    }
}
