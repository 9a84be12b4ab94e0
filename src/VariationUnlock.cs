/*
 * Pairs a public string with an integer variation number, as a plain data record with no behavior
 * or checks.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AvatarHop
{
    public class VariationUnlock
    {
        /// <summary>
        /// Both fields stay null and zero until a caller assigns them.
        /// </summary>
        public string UnlockString;
        public int Variation;
    }
}
