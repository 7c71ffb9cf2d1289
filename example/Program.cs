// The console host: builds the game's scene and plays it from typed commands, one a line.
using System;
using System.IO;

Scene scene = new Scene(Path.Combine(AppContext.BaseDirectory, "save"));
Console.WriteLine("commands: swing, tap X Y, axis V, hit N, ring N, ufo, pause, continue N, share, leaderboard, wait S, quit");
scene.Run(0.1f);
Console.WriteLine(scene.Status());
for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit"; ) {
	string error = scene.Command(line);
	// Each event is followed by a tenth of a second of frames; wait runs its own.
	if (error == null && !line.TrimStart().StartsWith("wait")) scene.Run(0.1f);
	Console.WriteLine(error ?? scene.Status());
}
