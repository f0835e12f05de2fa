/*
 * Drives the game from a text console. Main loads the scene with its prefs file, signals that
 * recording and ads are ready, and registers one hotlink. It then passes each standard-input line
 * to Run until input ends or a quit command arrives. Run splits the line on spaces and maps the
 * first word to Host and Scene calls, most of which also run frames so the input is handled before
 * the next command.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The host: builds the scene, reads input commands from standard input, runs the frame loop and
/// prints what the game logs.
/// </summary>
public static class Program
{
    const string Usage = "commands: wait S | frames N | touch X Y | move X Y | release | tap X Y | swipe X1 Y1 X2 Y2 | click NAME | key NAME | pause | resume | status | quit";

    public static void Main(string[] args)
    {
        Scene.Load("playerprefs.txt");
        // The console stands for the device and the ad server: it can record and offers one hotlink.
        Everyplay.AnnounceReadyForRecording(true);
        ChartboostManager.AnnounceInitComplete();
        Velvovex.AdServer.AddHotlink("http://localhost/more-games", new Texture2D(64, 64));
        Velvovex.AdServerCustomManager.AnnouncePropertiesLoaded();
        Console.WriteLine(Usage);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Run has already called Host.Quit when it returns false, so returning here avoids a
            // second call; end of input falls through to the call below instead.
            if (!Run(line))
                return;
        }
        Host.Quit();
    }

    /// <summary>
    /// Invariant culture parses "1.5" the same way whatever the machine's locale is.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>Runs one command; false once the game has quit.</summary>
    public static bool Run(string line)
    {
        string[] p = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = p.Length > 0 ? p[0] : "";
        try
        {
            switch (command)
            {
                case "wait": Host.RunSeconds(F(p[1])); return true;
                case "frames": Host.RunFrames(int.Parse(p[1])); return true;
                case "touch":
                // touch and move share one path that sets pointer 0 at the new position. A drag is
                // therefore a touch, several moves, then a release.
                case "move": Host.Touch(0, new Vector2(F(p[1]), F(p[2]))); Host.RunFrames(1); return true;
                case "release": Host.Release(0); Host.RunFrames(1); return true;
                case "tap": Scene.Tap(F(p[1]), F(p[2])); return true;
                case "swipe": Scene.Swipe(F(p[1]), F(p[2]), F(p[3]), F(p[4])); return true;
                case "click":
                    if (!Scene.Click(p[1]))
                        Console.WriteLine("nothing to click named " + p[1]);
                    Host.RunFrames(1);
                    return true;
                case "key": Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), p[1], true)); Host.RunFrames(1); return true;
                case "pause": Host.Pause(true); return true;
                case "resume": Host.Pause(false); return true;
                case "status": Console.WriteLine(Scene.Status()); return true;
                case "quit": Host.Quit(); return false;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
        }
        // Reached for an unknown or empty command, a missing argument (IndexOutOfRange), an
        // unparsable number (Format) or an unknown key name (Argument from Enum.Parse); the usage
        // is printed and the loop goes on.
        Console.WriteLine(Usage);
        return true;
    }
}
