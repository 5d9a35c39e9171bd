/*
 * Gives the SpatialAnchorConfig inspector the authentication mode that the base editor uses to
 * choose its help box. The only possible results here are account key and None.
 */
namespace Microsoft.Azure.SpatialAnchors.Unity
{
    using UnityEditor;
    using UnityEngine;

    /// <summary>
    /// Helps show and edit fields for the SpatialAnchorConfig script.
    /// </summary>
    [CustomEditor(typeof(SpatialAnchorConfig))]
    public class SpatialAnchorConfigEditor : SpatialAnchorAuthEditor
    {
        /// <inheritdoc/>
        protected override AuthenticationMode GetAuthMode()
        {
            // The as-cast yields null for a target of another type, which is logged and treated as
            // unconfigured.
            SpatialAnchorConfig config = target as SpatialAnchorConfig;
            if (config == null)
            {
                Debug.LogError($"Invalid component type for {nameof(SpatialAnchorConfigEditor)}");
                return AuthenticationMode.None;
            }

            // Both fields must hold non-whitespace text, so an ID paired with a key of "  " still
            // reports None.
            if (!string.IsNullOrWhiteSpace(config.SpatialAnchorsAccountId) &&
                !string.IsNullOrWhiteSpace(config.SpatialAnchorsAccountKey))
            {
                return AuthenticationMode.AccountKey;
            }

            return AuthenticationMode.None;
        }
    }
}
