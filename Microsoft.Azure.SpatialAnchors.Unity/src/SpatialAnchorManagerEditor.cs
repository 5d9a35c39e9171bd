/*
 * Gives the SpatialAnchorManager inspector the authentication mode that the base editor uses to
 * choose its help box. The manager's chosen mode passes through only when the credentials that
 * mode needs are filled in. Otherwise None is reported, which shows the not-configured warning.
 */
namespace Microsoft.Azure.SpatialAnchors.Unity
{
    using UnityEditor;
    using UnityEngine;

    /// <summary>
    /// Helps show and edit fields for the SpatialAnchorManager script.
    /// </summary>
    [CustomEditor(typeof(SpatialAnchorManager))]
    public class SpatialAnchorManagerEditor : SpatialAnchorAuthEditor
    {
        /// <inheritdoc/>
        protected override AuthenticationMode GetAuthMode()
        {
            SpatialAnchorManager manager = target as SpatialAnchorManager;
            // Non-manager targets are logged and reported as None rather than throwing.
            if (manager == null)
            {
                Debug.LogError($"Invalid component type for {nameof(SpatialAnchorManagerEditor)}");
                return AuthenticationMode.None;
            }

            // Account key needs the ID and key, developer token needs only the token, and shared
            // access signature needs the ID and signature. For example, DeveloperAccessToken with
            // a blank token yields None even if a key is set.
            if (((manager.AuthenticationMode == AuthenticationMode.AccountKey) &&
                !string.IsNullOrWhiteSpace(manager.SpatialAnchorsAccountId) &&
                !string.IsNullOrWhiteSpace(manager.SpatialAnchorsAccountKey)) ||
                ((manager.AuthenticationMode == AuthenticationMode.DeveloperAccessToken) &&
                !string.IsNullOrWhiteSpace(manager.SpatialAnchorsAccessToken)) ||
                ((manager.AuthenticationMode == AuthenticationMode.SharedAccessSignature) &&
                !string.IsNullOrWhiteSpace(manager.SpatialAnchorsAccountId) &&
                !string.IsNullOrWhiteSpace(manager.SpatialAnchorsSharedAccessSignature)))
            {
                return manager.AuthenticationMode;
            }

            return AuthenticationMode.None;
        }
    }
}
