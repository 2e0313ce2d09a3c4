// Stand-in for the Unity player: puts MainScene on a GameObject and runs its frames about thirty
// times a second, printing what the scene draws whenever it changes, at most once a second. Each
// line typed on standard input presses the button with that label; "quit" or the end of input ends it.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using ValleRia.Unity.Examples.Connectivity;

BlockingCollection<string> lines = new BlockingCollection<string>();
new Thread(() => {
	string line;
	while ((line = Console.ReadLine()) != null)
		lines.Add(line.Trim());
	lines.CompleteAdding();
}) { IsBackground = true }.Start();

new GameObject("MainScene").AddComponent<MainScene>();

string printed = null;
Stopwatch sincePrint = new Stopwatch();
while (true) {
	while (lines.TryTake(out string line)) {
		if (line == "quit")
			return;
		GUI.Press(line);
	}
	if (lines.IsCompleted)
		return;

	PlayerLoop.RunFrame();

	if (GUI.Drawn != printed && (!sincePrint.IsRunning || sincePrint.ElapsedMilliseconds >= 1000)) {
		printed = GUI.Drawn;
		sincePrint.Restart();
		Console.WriteLine(printed + "\n");
	}
	Thread.Sleep(33);
}
