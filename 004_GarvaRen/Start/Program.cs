using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GarvaRenStart
{
    /// <summary>
    /// Reads one line of input a frame from standard input (KeyCode names held together and NAME=value
    /// settings of the pad's axes, separated by spaces; an empty line is a frame without keys), steps a
    /// frame per line and prints the game's log, each sound played, each tutorial hint shown, and a line
    /// whenever the scene, stage, level, selected character or its position, the camera's position, the
    /// open sub-menu or the pause state changes. The arguments name the connected pads. End of input ends
    /// the run.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Host.Pads = args;
            Host.Played = source => Console.WriteLine("sound " + source.name + ": " + (source.clip ? source.clip.name : "none"));
            Scenes.Boot();
            string last = null, hint = null, line;
            int frame = 0;
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null) {
                Feed(line);
                Host.Step();
                frame++;
                string shown = Hint();
                if (shown != null && shown != hint) Console.WriteLine("hint: " + shown);
                hint = shown;
                string state = State();
                if (state != last) Console.WriteLine("frame " + frame + ": " + state);
                last = state;
            }
        }

        /// <summary>
        /// One input line: its keys are held from the next frame on, each NAME=value sets that Input Manager
        /// axis of kind "fed" until changed; any other token is reported on standard error and skipped.
        /// </summary>
        public static void Feed(string line)
        {
            List<KeyCode> keys = new List<KeyCode>();
            foreach (string token in line.Split(' ', StringSplitOptions.RemoveEmptyEntries)) {
                string[] axis = token.Split('=');
                float value;
                if (Enum.IsDefined(typeof(KeyCode), token))
                    keys.Add((KeyCode)Enum.Parse(typeof(KeyCode), token));
                else if (axis.Length != 2 || !float.TryParse(axis[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value)
                         || !Host.SetAxis(axis[0], value))
                    Console.Error.WriteLine("unknown input '" + token + "' skipped (a KeyCode name or a pad axis NAME=value)");
            }
            Host.SetKeys(keys);
        }

        /// <summary>The text of a tutorial hint whose panel shows, if any.</summary>
        static string Hint()
        {
            foreach (TutControl tut in UnityEngine.Object.FindObjectsOfType<TutControl>())
                if (tut.enabled && tut.txtInfo.gameObject.activeInHierarchy && tut.txtInfo.text != "") return tut.txtInfo.text;
            return null;
        }

        static string State()
        {
            string s = "scene=" + SceneManager.GetActiveScene().name + " stage=" + ControlCenter.sCurrentStage + " level=" + ControlCenter.iCurrentLevel;
            if (ControlCenter.gameCTRL && ControlCenter.gameCTRL.camCTRL.transCHAR) {
                Transform c = ControlCenter.gameCTRL.camCTRL.transCHAR;
                s += " character=" + c.name + " at " + Point(c.position) + " camera at " + Point(ControlCenter.gameCTRL.camCTRL.transform.position);
            }
            string menu = "none";
            if (ControlCenter.instance)
                foreach (SubMenuControl sub in ControlCenter.instance.MenuCTRL.arrSubMenus)
                    if (sub.gameObject.activeInHierarchy) menu = sub.name;
            return s + " menu=" + menu + " paused=" + GameControl.bPause;
        }

        static string Point(Vector3 p)
        {
            return "(" + Round(p.x) + ", " + Round(p.y) + ")";
        }

        static string Round(float f)
        {
            return (Math.Round(f, 1) + 0.0).ToString("0.0", CultureInfo.InvariantCulture);
        }
    }
}
