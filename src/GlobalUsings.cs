// The game names the MyGame.InputStatus namespace as InputStatus.X from files that import only MyGame.
global using InputStatus = MyGame.InputStatus;
