// Stand-in for the university's WordPress site: dotnet run --project stubs/WordPress -- --urls URL [--data DIR]
using System;
using System.Threading;

string Option(string name) => Array.IndexOf(args, name) is var i && i >= 0 && i + 1 < args.Length ? args[i + 1] : null;

var url = Option("--urls") ?? "http://127.0.0.1:5080";
using var site = new WordPress.Site(url, Option("--data"));
Console.WriteLine($"WordPress stand-in serving at {url}");
Thread.Sleep(Timeout.Infinite);
