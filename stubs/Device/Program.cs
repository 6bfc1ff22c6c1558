// Stand-in for an Android phone: the console. Starts the app, then reads typed lines (README).
using System;
using Device;

var phone = new Phone();
Console.Write(phone.Start());
Console.Write(phone.Settle());
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    if (line.Trim().Length == 0)
        continue;
    Console.WriteLine("> " + line.Trim());
    Console.Write(phone.Do(line));
}
