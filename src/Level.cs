/*
 * Holds one level's layout as read from compiled content: player start positions, an enemy count,
 * enemy positions and type codes, boss entries packed as three-component vectors, and terrain
 * positions.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace NorveTia
{
    public class Level
    {

        public int levNumOfEnemies;
        public List<Vector2> playerPositions = new List<Vector2>();
        public List<Vector2> enemyPositions = new List<Vector2>();
        public List<int> enemyTypes = new List<int>();
        public List<Vector3> bossDetails = new List<Vector3>();
        public List<Vector2> terrainPositions = new List<Vector2>();

        internal Level(ContentReader input)
        {
            // Values are read back in the exact order they were written, so this sequence must
            // match the content writer field for field.
            playerPositions = input.ReadObject<List<Vector2>>();
            levNumOfEnemies = input.ReadObject<int>();
            enemyPositions = input.ReadObject<List<Vector2>>();
            enemyTypes = input.ReadObject<List<int>>();
            bossDetails = input.ReadObject<List<Vector3>>();
            terrainPositions = input.ReadObject<List<Vector2>>();



        }

    }
}
