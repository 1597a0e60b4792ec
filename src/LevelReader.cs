using Microsoft.Xna.Framework.Content;

namespace NorveTia
{
    /// <summary>
    /// Content reader that turns a level asset into a Level. Level reads its own fields.
    /// </summary>
    public class LevelReader : ContentTypeReader<Level>
    {
        protected override Level Read(ContentReader input, Level existingInstance)
        {
            return new Level(input);
        }
    }
}
