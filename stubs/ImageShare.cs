// Stand-in for the native share plug-in: the phone's share sheet is not rebuilt, so it logs what it
// was handed, and whether the image file is there.
using System.IO;
using UnityEngine;

public class ImageShare {
	public static void Share (string imagePath, string message, string title) {
		Debug.Log("ImageShare: " + title + ": " + message + " [" + imagePath + (File.Exists(imagePath) ? ", image there]" : ", no image]"));
	}
}
