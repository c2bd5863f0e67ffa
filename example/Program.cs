// Starts the game: loads the scene sc_game and plays it from the commands on standard input (README).
GameScene.Load();
GameScene.Play(System.Console.In);
