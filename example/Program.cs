/*
 * The start: loads the scene, runs one frame and prints the state, then runs one command a line
 * from standard input (see README), each followed by its frames and the state. End of input,
 * or Application.Quit, ends it.
 */
using System;
using UnityEngine;

Scene scene = Scene.Load();
Console.WriteLine(scene.State());
string line;
while (Application.isPlaying && (line = Console.ReadLine()) != null)
{
    try
    {
        scene.Do(line);
    }
    catch (Exception e)
    {
        Console.WriteLine("error: " + e.Message);
    }
    Console.WriteLine(scene.State());
}
Application.Quit();
