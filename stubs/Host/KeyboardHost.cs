// Stand-in host for the Xbox 360 controller, a device this machine lacks: it starts the real game
// exactly as TestGame.Program.Main does, then lets the keyboard stand in for the pad (arrow keys
// the left stick, A/B/X/Y those buttons, Enter Start, Escape Back, Q and E the triggers).
using BelveRio.Core;

namespace KeyboardHost
{
    static class KeyboardHost
    {
        static void Main(string[] args)
        {
            using (Happy.Logic.ScreenManagerImplementation game = new Happy.Logic.ScreenManagerImplementation(false))
            {
                Global3dGame.Input.SupportKeyboard = true;
                game.Run();
            }
        }
    }
}
