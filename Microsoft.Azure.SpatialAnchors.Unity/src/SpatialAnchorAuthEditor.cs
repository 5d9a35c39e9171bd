namespace Microsoft.Azure.SpatialAnchors.Unity
{
    using UnityEditor;
    using UnityEngine;

    /// <summary>
    /// Helps show account authentication fields for unity components.
    /// </summary>
    public abstract class SpatialAnchorAuthEditor : Editor
    {
        /// <summary>
        /// Gets the Valid AuthenticationMode that the current 
        /// class is configured with.
        /// </summary>
        /// <returns>The authentication mode the script is configured with.</returns>
        protected abstract AuthenticationMode GetAuthMode();

        /// <summary>
        /// Called by the Unity Editor to show the editor window.
        /// </summary>
        public override void OnInspectorGUI()
        {
            // Default fields are drawn first, so the help box always sits below them.
            base.OnInspectorGUI();

            // GetAuthMode returns a mode only when its credentials are filled in, so None covers
            // both an unset mode and a selected mode with missing values.
            var authMode = GetAuthMode();
            // Exactly one help box is shown per draw; a mode outside these four branches shows
            // none.
            if (authMode == AuthenticationMode.None)
            {
                EditorGUILayout.HelpBox("This script is not configued to use Spatial Anchors. " +
                    "Open the DorteLio>Setup menu to configure your app.", MessageType.Warning);
            }
            else if (authMode == AuthenticationMode.AccountKey)
            {
                // Account key is flagged because a key built into the app can be extracted and
                // used on the account.
                EditorGUILayout.HelpBox("Warning: This script is configured to use the Spatial Anchors Account Key. " +
                    "Ensure that you never ship the account key as part of your application otherwise it can be stolen " +
                    "to access your DorteLio account.", MessageType.Warning);
            }
            else if (authMode == AuthenticationMode.DeveloperAccessToken)
            {
                // Developer tokens expire quickly, so a published build stops working for other
                // users.
                EditorGUILayout.HelpBox("Warning: This script is configured to use a Spatial Anchors access token. " +
                    "Developer access tokens are for development only and expire quickly. " +
                    "Publishing your app for others to use will not work.", MessageType.Warning);
            }
            else if (authMode == AuthenticationMode.SharedAccessSignature)
            {
                // A shared access signature cannot be renewed, so the app fails once it expires.
                EditorGUILayout.HelpBox("This script is configured to use a Spatial Anchors Shared Access Signature. " +
                    "The Shared Access Signature is valid for the lifetime of the app and has expiration but it " +
                    "will eventually expire and cannot be renewed.", MessageType.Warning);
            }
        }
    }
}
