// The host's part, which Unity's player does for a built game: plugs in the keyboard, loads the
// course, runs its first frame, then plays one command a line from standard input.
Level level = Level.Load();
string line;
while ((line = System.Console.ReadLine()) != null)
{
    System.Console.Write(level.Run(line));
}
