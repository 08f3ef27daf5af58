/*
 * Runs one pistol scene from text. After Build, one frame lets the scene wake. Each input line is
 * then checked, turned into pointer state and frames, and answered with a line giving the
 * magazine, chamber and safety state. Lines with too few numbers or an unknown word are reported
 * and skipped without a state line.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

// Does Unity's part for one weapon scene: frames at 60 a second, the pointer read from standard input,
// one event a line: "down X Y", "move X Y", "up", "wait SECONDS" (pixels from the bottom left of 800 x 600).
public static class Program
{
    public static void Main()
    {
        Host.NewScene();
        Pistol pistol = Pistol.Build();
        Host.Frame();
        float x = 0, y = 0;
        string line;
        while (!Host.quit && (line = Console.ReadLine()) != null)
        {
            string[] word = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (word.Length == 0) continue;
            float Number(int i) { return float.Parse(word[i], CultureInfo.InvariantCulture); }
            // Sets how many number arguments the word needs: one for wait, two for down and move,
            // none otherwise, so "down 400" or "wait x" is a bad event.
            int numbers = word[0] == "wait" ? 1 : word[0] == "down" || word[0] == "move" ? 2 : 0;
            if (word.Skip(1).Take(numbers).Count(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out _)) < numbers)
            {
                Console.WriteLine("bad event: " + line);
                continue;
            }
            switch (word[0])
            {
                case "down":
                case "move":
                    x = Number(1);
                    y = Number(2);
                    Host.Pointer(x, y, true);
                    Host.Frame();
                    break;
                case "up":
                    // The release happens at the last pointer position, since x and y persist
                    // between lines.
                    Host.Pointer(x, y, false);
                    Host.Frame();
                    break;
                case "wait":
                    Host.Run(Number(1));
                    break;
                default:
                    Console.WriteLine("unknown event: " + line);
                    continue;
            }
            GS_Magazine mag = pistol.magazineManager.GetMagazine();
            Console.WriteLine("> " + line + " | magazine " + (mag != null ? mag.count + " in" : "out") + ", chamber " + (pistol.chamber.cartridge != null ? "loaded" : "empty") + ", safety " + (pistol.safety.IsEngaged() ? "on" : "off"));
        }
    }
}
