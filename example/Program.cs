// The start: does the Unity player's part. Loads the start scene (or the one named on the command line), steps
// frames and passes on the player's input from standard input, a line each: key NAME, tap NAME, wait SECONDS, quit.
// The scripts' logs reach the console through the stand-in's Debug; the texts they show are printed when changed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    public static class Program
    {
        static Dictionary<Text, string> shown = new Dictionary<Text, string>(ReferenceEqualityComparer.Instance);
        static string scene, cameras = "";

        public static void Main(string[] args)
        {
            Scenes.Register();
            var first = args.Length > 0 ? args[0] : "Start";
            Constants.currentScene = Math.Max(0, Array.IndexOf(Constants.missionScenes, first));
            Host.LoadScene(first);
            PrintTexts();
            Host.Run(0.5f);
            PrintTexts();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var p = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                if (p.Length == 0) continue;
                if (p[0] == "quit") return;
                Console.WriteLine("> " + line.Trim());
                if (p[0] == "wait") Host.Run(float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture));
                else if (p[0] == "key") { Host.PressKey(Enum.Parse<KeyCode>(p[1])); Host.Run(0.1f); }
                else if (p[0] == "tap") { Tap(p[1]); Host.Run(0.1f); }
                else Console.WriteLine("unknown input: " + line);
                PrintTexts();
            }
            Host.Run(2);
            PrintTexts();
        }

        // A tap: pointer down, up and click on the object's handlers (a Button's click runs its onClick).
        static void Tap(string name)
        {
            var go = GameObject.Find(name);
            if (go == null) { Console.WriteLine("no active object " + name); return; }
            var e = new PointerEventData { position = go.transform.position, pressPosition = go.transform.position };
            try
            {
                foreach (var h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(e);
                foreach (var h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(e);
                foreach (var h in go.GetComponents<IPointerClickHandler>()) h.OnPointerClick(e);
            }
            catch (Exception x) { Debug.LogException(x.InnerException ?? x); }
        }

        // The scene and the active cameras when they changed, then the texts that are new on screen or changed since the last print.
        static void PrintTexts()
        {
            if (scene != SceneManager.GetActiveScene().name) Console.WriteLine("[scene] " + (scene = SceneManager.GetActiveScene().name));
            var active = string.Join(",", Array.ConvertAll(UnityEngine.Object.FindObjectsOfType<Camera>(), c => c.name));
            if (active != cameras) Console.WriteLine("[camera] " + (cameras = active));
            var now = new Dictionary<Text, string>(ReferenceEqualityComparer.Instance);
            foreach (var t in UnityEngine.Object.FindObjectsOfType<Text>())
            {
                if (shown.TryGetValue(t, out var was) ? was != t.text : t.text != "") Console.WriteLine("[text] " + t.name + ": " + t.text);
                now[t] = t.text;
            }
            shown = now;
        }
    }
}
