using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace NorveTia
{
    /// <summary>
    /// Reads the four pads once a frame, keeping the previous frame's states beside them.
    /// </summary>
    public class InputManager : GameComponent
    {
        public GamePadState[] GamePads = new GamePadState[4];
        public GamePadState[] GamePadsPrev = new GamePadState[4];

        // Slot-to-pad map set by MainGameplayScreen; 4 marks an empty slot.
        public int[] PlayerIndices = new int[4];

        // Set by MainMenu when a game is started.
        public int NumberOfPlayers;

        public InputManager(Game game)
            : base(game)
        {
        }

        public override void Update(GameTime gameTime)
        {
            for (int i = 0; i < 4; i++)
            {
                GamePadsPrev[i] = GamePads[i];
                GamePads[i] = GamePad.GetState((PlayerIndex)i);
            }
            base.Update(gameTime);
        }
    }
}
