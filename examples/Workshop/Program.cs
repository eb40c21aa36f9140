// The start: "Main Menu", then the typed commands of standard input (README) until Application.Quit or the end of input.
using System;
using UnityEngine;

bool quit = false;
// Set by Application.Quit through quitting; it is checked before each read, so no line after a
// quit is run.
Application.quitting += () => quit = true;
Workshop.Open("Main Menu");
string line;
while (!quit && (line = Console.ReadLine()) != null)
{
    // At most four pieces, so a click's last argument keeps its inner spaces.
    string[] words = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
    switch (words.Length == 0 ? "" : words[0])
    {
        case "":
            break;
        case "press" when words.Length == 2:
            Workshop.Press(words[1]);
            break;
        // A command whose guard fails, such as a wrong word count or a bad number, falls to
        // default.
        case "axis" when words.Length == 3 && float.TryParse(words[2], out float value):
            Input.axes[words[1]] = value;
            break;
        case "wait" when words.Length == 2 && float.TryParse(words[1], out float seconds):
            Workshop.Run(seconds);
            break;
        case "click" when words.Length >= 3:
            try
            {
                Workshop.Click(words[1], words[2], words.Length == 4 ? words[3] : null);
            }
            catch (FormatException)
            {
                Console.WriteLine("Bad argument: " + line);
            }
            break;
        case "show":
            // Drops the leading "show" from the trimmed line; a bare "show" passes an empty
            // string.
            Workshop.Show(line.Trim().Substring(4).Trim());
            break;
        default:
            Console.WriteLine("Unknown command: " + line);
            break;
    }
}
