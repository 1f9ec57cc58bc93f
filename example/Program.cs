// Starts the host and reads the player's commands from standard input, one a line:
// tap PATH, swipe up|down|left|right, pick PATH OPTION, back, wait SECONDS, gui LABEL, pause, resume,
// show, quit.
using System;
using System.Globalization;

static class Program
{
    static void Main(string[] args)
    {
        // Development mode is on when "--development" appears anywhere among the arguments, in any
        // position.
        var host = new Host(Array.IndexOf(args, "--development") >= 0);
        Console.WriteLine("Commands: tap PATH, swipe up|down|left|right, pick PATH OPTION, back, wait SECONDS, gui LABEL, pause, resume, show, quit");
        string line;
        // The loop ends when the engine has a quit request pending, as after the quit command, or
        // when standard input runs out and ReadLine returns null.
        while (!UnityEngine.Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped, so a piped script can carry
            // comments.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            int space = line.IndexOf(' ');
            // The command is the text before the first space and the argument is everything after
            // it, trimmed; "pick Menu/Size  Large" gives command "pick" and argument "Menu/Size
            // Large".
            string command = space < 0 ? line : line.Substring(0, space), arg = space < 0 ? "" : line.Substring(space + 1).Trim();
            string error = null;
            switch (command)
            {
                case "tap": error = host.Tap(arg); break;
                case "swipe": error = host.Swipe(arg); break;
                case "pick":
                    int split = arg.IndexOf(' ');
                    // The argument splits again at its first space, giving path "Menu/Size" and
                    // option "Large".
                    error = split < 0 ? "pick needs a path and an option" : host.Pick(arg.Substring(0, split), arg.Substring(split + 1).Trim());
                    break;
                case "back": host.Back(); break;
                case "wait":
                    // Invariant culture makes "0.5" parse the same on every locale.
                    if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds)) host.Wait(seconds);
                    else error = "wait needs seconds";
                    break;
                case "gui": error = host.Gui(arg); break;
                case "pause": host.Pause(); break;
                case "resume": host.Resume(); break;
                case "show": Console.Write(host.Show()); break;
                case "quit": host.Quit(); break;
                default: error = "unknown command: " + command; break;
            }
            // Host calls return null on success or a message on failure; the message is printed
            // and reading continues.
            if (error != null) Console.WriteLine(error);
        }
    }
}
