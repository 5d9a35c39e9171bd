namespace Microsoft.Azure.SpatialAnchors.Unity
{
    using UnityEngine;

    /// <summary>
    /// How a component signs in to the spatial-anchors service.
    /// </summary>
    public enum AuthenticationMode
    {
        None,
        AccountKey,
        DeveloperAccessToken,
        SharedAccessSignature
    }

    /// <summary>
    /// The account settings of the app, as the inspector edits them.
    /// </summary>
    public class SpatialAnchorConfig : MonoBehaviour
    {
        public string SpatialAnchorsAccountId;
        public string SpatialAnchorsAccountKey;
    }

    /// <summary>
    /// The anchor manager's sign-in settings, as the inspector edits them.
    /// </summary>
    public class SpatialAnchorManager : MonoBehaviour
    {
        public AuthenticationMode AuthenticationMode;
        public string SpatialAnchorsAccountId;
        public string SpatialAnchorsAccountKey;
        public string SpatialAnchorsAccessToken;
        public string SpatialAnchorsSharedAccessSignature;
    }
}
