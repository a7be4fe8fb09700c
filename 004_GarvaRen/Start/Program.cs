using System;
using System.Collections.Generic;
using UnityEngine;

namespace GarvaRenStart
{
    /// <summary>
    /// Reads one line of keys a frame from standard input (KeyCode names held together, separated by
    /// spaces; an empty line is a frame without keys), steps a frame per line and prints the game's
    /// log and a line whenever the stage, level, selected character or its position, the open
    /// sub-menu or the pause state changes. End of input ends the run.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Scenes.Boot();
            string last = null, line;
            int frame = 0;
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null) {
                List<KeyCode> keys = new List<KeyCode>();
                foreach (string name in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                    keys.Add((KeyCode)Enum.Parse(typeof(KeyCode), name));
                Host.SetKeys(keys);
                Host.Step();
                frame++;
                string state = State();
                if (state != last) Console.WriteLine("frame " + frame + ": " + state);
                last = state;
            }
        }

        static string State()
        {
            string s = "stage=" + ControlCenter.sCurrentStage + " level=" + ControlCenter.iCurrentLevel;
            if (ControlCenter.gameCTRL && ControlCenter.gameCTRL.camCTRL.transCHAR) {
                Transform c = ControlCenter.gameCTRL.camCTRL.transCHAR;
                s += " character=" + c.name + " at (" + Round(c.position.x) + ", " + Round(c.position.y) + ")";
            }
            string menu = "none";
            if (ControlCenter.instance)
                foreach (SubMenuControl sub in ControlCenter.instance.MenuCTRL.arrSubMenus)
                    if (sub.gameObject.activeInHierarchy) menu = sub.name;
            return s + " menu=" + menu + " paused=" + GameControl.bPause;
        }

        static string Round(float f)
        {
            return (Math.Round(f, 1) + 0.0).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
