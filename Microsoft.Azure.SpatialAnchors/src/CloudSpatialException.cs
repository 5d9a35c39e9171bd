using System;

namespace Microsoft.Azure.SpatialAnchors
{
    /// <summary>
    /// Exception thrown by Azure cloud service.
    /// </summary>
    public class CloudSpatialException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CloudSpatialException"/> with no message.
        /// </summary>
        public CloudSpatialException() { this.ErrorCode = CloudSpatialErrorCode.Unknown; }
        /// <summary>
        /// Initializes a new instance of the <see cref="CloudSpatialException"/> with no message.
        /// </summary>
        /// <param name="code">The error code.</param>
        public CloudSpatialException(CloudSpatialErrorCode code) { this.ErrorCode = code; }
        /// <summary>
        /// Initializes a new instance of the <see cref="CloudSpatialException"/> with a message.
        /// </summary>
        /// <param name="code">The error code.</param>
        /// <param name="message">The message.</param>
        public CloudSpatialException(CloudSpatialErrorCode code, string message) : base(message) { this.ErrorCode = code; }
        /// <summary>
        /// Initializes a new instance of the <see cref="CloudSpatialException"/> with a message and correlation data.
        /// </summary>
        /// <param name="code">The error code.</param>
        /// <param name="message">The message.</param>
        /// <param name="requestCorrelationVector">The request correlation vector.</param>
        /// <param name="responseCorrelationVector">The response correlation vector.</param>
        public CloudSpatialException(CloudSpatialErrorCode code, string message, string requestCorrelationVector, string responseCorrelationVector) : base(message)
        {
            // The correlation vectors identify the service request and response. CheckStatus
            // passes them exactly as the native details call returned them, so either may be null
            // or empty.
            this.ErrorCode = code;
            this.RequestCorrelationVector = requestCorrelationVector;
            this.ResponseCorrelationVector = responseCorrelationVector;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="CloudSpatialException"/> with a message, correlation data, and inner exception.
        /// </summary>
        /// <param name="code">The error code.</param>
        /// <param name="message">The message.</param>
        /// <param name="requestCorrelationVector">The request correlation vector.</param>
        /// <param name="responseCorrelationVector">The response correlation vector.</param>
        /// <param name="inner">The inner exception.</param>
        public CloudSpatialException(CloudSpatialErrorCode code, string message, string requestCorrelationVector, string responseCorrelationVector, Exception inner) : base(message, inner)
        {
            // Service failures all share this one type, so ErrorCode is the only value that tells
            // them apart.
            this.ErrorCode = code;
            this.RequestCorrelationVector = requestCorrelationVector;
            this.ResponseCorrelationVector = responseCorrelationVector;
        }
        /// <summary>
        /// Gets the error code.
        /// </summary>
        public CloudSpatialErrorCode ErrorCode { get; }
        /// <summary>
        /// Gets the request correlation vector.
        /// </summary>
        public string RequestCorrelationVector { get; }
        /// <summary>
        /// Gets the response correlation vector.
        /// </summary>
        public string ResponseCorrelationVector { get; }
    }
}
