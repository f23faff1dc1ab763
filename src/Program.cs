using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's start: the main scene is scene 0, and the player runs it with the commands read from
/// standard input.
/// </summary>
public static class Program
{
	public static void Main()
	{
		SceneManager.AddScene(0, MainScene.Build);
		Player.Run(Console.In);
	}
}
