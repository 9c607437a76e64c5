// Stand-in for Unity's assets (textures, sprites, materials, audio clips, scriptable objects) as blank
// placeholders that hold plain data (the engine can't be had here).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Serialized.NewInstance(type);

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    public class Texture : Object
    {
        public int width { get; set; } = 1;

        public int height { get; set; } = 1;
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D()
        {
        }

        /// <summary>
        /// Only the size is recorded here; Unity's constructor also allocates the texture's pixel
        /// data.
        /// </summary>
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; set; }

        public Rect rect { get; set; }

        public Vector2 pivot { get; set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
    }

    public class Material : Object
    {
    }

    public sealed class AudioClip : Object
    {
    }
}
