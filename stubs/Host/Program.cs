// The host launcher (a stand-in for the Android host): `dotnet run --project stubs/Host -- <data folder>`.
// Starts TalvoMex.Droid's launcher activity, then reads one command a line from standard input and prints the
// screen after each.
using System;
using TalvoMex.Host;

var driver = new HostDriver();
Console.Write(driver.Start(args.Length > 0 ? args[0] : "talvomex-data"));
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
    Console.Write(driver.Execute(line));
