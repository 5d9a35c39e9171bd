using UnityEngine;

namespace UnityEditor.XR.ARSubsystems.InternalBridge
{
    /// <summary>
    /// Helpers to access internal and obsolete members of the `TextureImporter` class.
    /// </summary>
    public static class TextureImporterInternals
    {
        /// <summary>
        /// Gets the width and height defined in the source texture's metadata.
        /// </summary>
        /// <returns>The width and height defined in the source texture's metadata.</returns>
        [System.Obsolete("Use TextureImporter.GetSourceTextureWidthAndHeight instead.")]
        public static Vector2Int GetSourceTextureDimensions(TextureImporter textureImporter)
        {
            int width, height;
            // Reads the source image's pixel size from its import metadata, so the result does not
            // change with import settings that resize the texture.
            textureImporter.GetSourceTextureWidthAndHeight(out width, out height);
            // Packs the two out values as x = width, y = height.
            return new Vector2Int(width, height);
        }
    }
}
