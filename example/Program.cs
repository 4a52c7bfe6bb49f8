using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: plays Unity's part. Registers the scene builders, loads Intro and runs frames at 30 a
/// second of game time, taking one typed command a line on standard input (see README).
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		Scenes.RegisterAll();
		UnityEngine.SceneManagement.SceneManager.LoadScene("Intro");
		bool interactive = !Console.IsInputRedirected;
		Queue<string> lines = new Queue<string>();
		bool inputEnded = false;
		Thread reader = new Thread(() => {
			string line;
			while ((line = Console.ReadLine()) != null) {
				lock (lines) lines.Enqueue(line);
			}
			lock (lines) inputEnded = true;
		});
		reader.IsBackground = true;
		reader.Start();

		float waitUntil = 0f;
		while (!Application.QuitRequested) {
			DateTime frameStart = DateTime.UtcNow;
			Engine.Frame(Host.FrameTime);
			if (Time.realtimeSinceStartup >= waitUntil) {
				string command = null;
				bool ended;
				lock (lines) {
					if (lines.Count > 0) command = lines.Dequeue();
					ended = inputEnded && lines.Count == 0;
				}
				if (command != null) {
					float wait = Host.Execute(command);
					if (wait < 0f) break;
					waitUntil = Time.realtimeSinceStartup + wait;
				} else if (ended && !interactive) {
					break;
				} else if (!interactive) {
					Thread.Sleep(1);
				}
			}
			if (interactive) {
				int left = (int)(Host.FrameTime * 1000f - (DateTime.UtcNow - frameStart).TotalMilliseconds);
				if (left > 0) Thread.Sleep(left);
			}
		}
		return 0;
	}
}
