using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace PMod.Cursed
{
    /// <summary>
    /// Alternative pictures and names for the presents: the sprites in Resources/AltPresents, each
    /// named after the present's number ("03 Name" replaces present 3's picture and name).
    /// </summary>
    public class AltPresentManager
    {
        private static AltPresentManager instance;

        public static AltPresentManager Instance
        {
            get { return instance ?? (instance = new AltPresentManager()); }
        }

        private readonly Sprite[] altSprites = Resources.LoadAll<Sprite>("AltPresents");

        private Sprite AltSprite(int index)
        {
            return altSprites.FirstOrDefault(s => s.name.StartsWith(index.ToString("00") + " "));
        }

        public void ApplyAltImage(int index, Image image)
        {
            Sprite sprite = AltSprite(index);
            if (sprite != null)
            {
                image.sprite = sprite;
            }
        }

        /// <summary>
        /// Null when the present has no alternative.
        /// </summary>
        public string EnabledAltName(int index)
        {
            Sprite sprite = AltSprite(index);
            return sprite != null ? sprite.name.Substring(3) : null;
        }
    }
}
