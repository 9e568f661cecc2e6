/*
 * Every sprite load ends in the one-argument LoadSprite, which returns null for a null or empty
 * path and otherwise asks Resources.Load; the folder overloads only build that path through
 * RPrefab.Combine.
 */
using UnityEngine;

namespace ClientCore
{
    /// <summary>
    /// Sprites from Resources: by path, by folder and name, or by name from the board objects',
    /// items' and characters' folders.
    /// </summary>
    public class RTexture : TSingleton<RTexture>
    {
        public const string ObjectFolder = "Textures/Objects";
        public const string ItemFolder = "Textures/Items";
        public const string CharacterFolder = "Textures/Characters";

        private RTexture()
        {
        }

        public Sprite LoadSprite(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            return Resources.Load<Sprite>(path);
        }

        public Sprite LoadSprite(string folder, string name)
        {
            // Combine drops a trailing slash from the folder and returns the bare name for an
            // empty folder, so a null name with a folder still gives a non-empty path such as
            // "Textures/Items/".
            return LoadSprite(RPrefab.Combine(folder, name));
        }

        public Sprite LoadObjSprite(string name)
        {
            return LoadSprite(ObjectFolder, name);
        }

        public Sprite LoadItemsSprite(string name)
        {
            return LoadSprite(ItemFolder, name);
        }

        public Sprite LoadCharacterSprite(string name)
        {
            return LoadSprite(CharacterFolder, name);
        }
    }
}
