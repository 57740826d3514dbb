/*
 * Declares how atlas page textures are loaded from a path and unloaded, plus the texture wrap
 * modes.
 */
using UnityEngine;
using TextAsset = UnityEngine.TextAsset;

namespace Spine {
    public interface TextureLoader {
        void Load (AtlasPage page, string path);
        void Unload (object texture);
    }

    public enum TextureWrap {
        MirroredRepeat,
        ClampToEdge,
        Repeat
    }
}
