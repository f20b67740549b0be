// Plays the Unity player's part, and no more: it builds the scene, sends Start, turns typed taps
// and pinches into OnMouseUp and Update, and draws the board as text in place of the renderer.
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
camera.AddComponent<Camera>();
camera.AddComponent<PinchZoom>();
GameObject map = new GameObject("Map");
map.AddComponent<LocationMap>();
camera.SendMessage("Start");
map.SendMessage("Start");
Draw();

string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 2 && int.TryParse(words[0], out int x) && int.TryParse(words[1], out int y))
    {
        LocationCube cube = CubeAt(x, y);
        if (cube)
        {
            cube.gameObject.SendMessage("OnMouseUp");
            Draw();
        }
        else
        {
            Console.WriteLine("No building at " + x + " " + y + ".");
        }
    }
    else if (words.Length == 3 && words[0] == "pinch" && float.TryParse(words[1], out float from) && float.TryParse(words[2], out float to))
    {
        Pinch(from, TouchPhase.Began);
        Pinch(to, TouchPhase.Moved);
        Console.WriteLine("Field of view: " + Camera.main.fieldOfView);
    }
    else
    {
        Console.WriteLine("Type 'X Y' to tap the cell at X, Y (-11 to 11), or 'pinch A B' to move two touches from A to B pixels apart.");
    }
}

// The live cube within its localScale around its position, or null.
LocationCube CubeAt(int x, int y)
{
    return Object.FindObjectsOfType<LocationCube>().FirstOrDefault(cube =>
        Math.Abs(cube.transform.position.x - x) < cube.transform.localScale.x / 2 &&
        Math.Abs(cube.transform.position.y - y) < cube.transform.localScale.y / 2);
}

// One character a cell, y = 11 at the top: the covering cube's rule index, or '.' for none.
void Draw()
{
    for (int y = 11; y >= -11; y--)
    {
        string row = "";
        for (int x = -11; x <= 11; x++)
        {
            LocationCube cube = CubeAt(x, y);
            row += cube ? cube._colourId.ToString("X") : ".";
        }
        Console.WriteLine(row);
    }
    Console.WriteLine();
}

void Pinch(float distance, TouchPhase phase)
{
    Input.touches = new[]
    {
        new Touch { position = new Vector2(0, 0), phase = phase },
        new Touch { position = new Vector2(distance, 0), phase = phase }
    };
    camera.SendMessage("Update");
}
