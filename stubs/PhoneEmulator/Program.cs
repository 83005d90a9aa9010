// Stand-in for the Windows Phone emulator: starts NoteBook as the phone does, then takes one command a line
// (tap, appbar, type, key, select, menu, back, deactivate, activate, wait, close) and prints the screen after each.
using System;
using System.Windows.Input;
using WindowsPhone;

Phone.Input = () => { var line = Console.ReadLine(); Console.WriteLine("> " + line); return line; };
Phone.Start<NoteBook.App>();
Console.Write(Phone.Screen());
string command;
while ((command = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + command);
    var w = command.Trim().Split(' ', 4);
    try
    {
        switch (w[0])
        {
            case "tap": Phone.Tap(command.Trim().Substring(4)); break;
            case "appbar": Phone.AppBar(w[1]); break;
            case "type": Phone.Type(w[1], command.Trim().Split(' ', 3)[2]); break;
            case "key": Phone.Key(w[1], Enum.Parse<Key>(w[2])); break;
            case "select": Phone.Select(w[1], int.Parse(w[2])); break;
            case "menu": Phone.Menu(w[1], int.Parse(w[2]), w[3]); break;
            case "back": if (!Phone.Back()) return; break;
            case "deactivate": Phone.Deactivate(); break;
            case "activate": Phone.Activate(); break;
            case "wait": Phone.Wait(); break;
            case "close": Phone.Close(); return;
            case "": continue;
            default: Console.WriteLine("unknown command: " + w[0]); continue;
        }
    }
    catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is IndexOutOfRangeException || ex is InvalidOperationException)
    {
        Console.WriteLine("error: " + ex.Message);
    }
    Console.Write(Phone.Screen());
}
Phone.Close();
