// The start: builds the game's scene, then hands over to the frame loop, which reads the player's
// commands from standard input.
Scene.Build(args);
UnityEngine.Engine.Run(System.Console.In);
