// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Media): the game only imports this namespace,
// so it holds one empty class.
namespace Microsoft.Xna.Framework.Media
{
    public static class MediaPlayer
    {
    }
}
