/*
 * Turns native results into managed values and exceptions. IntPtrToStringArray unpacks a native
 * UTF-8 buffer of nul-separated strings into an array and frees that buffer. The two CheckStatus
 * overloads return quietly on OK and otherwise throw an exception chosen by the status. The
 * overload that takes a handle first asks the native side for a message and correlation vectors
 * for that handle.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Microsoft.Azure.SpatialAnchors
{
    internal static class NativeLibraryHelpers
    {
        /// <summary>
        /// Takes ownership of a CoTaskMem buffer of UTF-8 strings joined by '\0' with one trailing
        /// terminator, where result_length counts that terminator. For example, "a" and "bc" arrive
        /// as a, 0, b, c, 0 with length 5. The first 4 bytes decode to "a\0bc", which splits into
        /// ["a", "bc"]. Empty strings between separators are kept as empty entries. The length must
        /// be at least one, because zero would make the array size negative.
        /// </summary>
        internal static string[] IntPtrToStringArray(IntPtr result, int result_length)
        {
            // A length of one holds only the terminator, so there are no strings to return, but
            // the buffer is still released.
            if (result_length == 1) { Marshal.FreeCoTaskMem(result); return new string[0]; }
            var bytes = new byte[result_length - 1];
            // The trailing terminator is left out of the copy, so Split does not produce an extra
            // empty entry at the end.
            Marshal.Copy(result, bytes, 0, result_length - 1);            
            // The buffer is freed as soon as it has been copied, and only the managed copy is
            // decoded after that.
            Marshal.FreeCoTaskMem(result);
            var resultString = Encoding.UTF8.GetString(bytes);
            return resultString.Split('\0');
        }
        /// <summary>
        /// Used where there is no object handle to query for details, such as when the cleanup
        /// callback is registered, so every exception it throws carries an empty message.
        /// </summary>
        internal static void CheckStatus(status value)
        {
            if (value == status.OK) { return; }

            var m = string.Empty;
            // Any status that is not named below leaves the switch without throwing, and the
            // method returns as it does for OK.
            switch (value)
            {
                case status.OK: return;
                // Statuses from the bridge itself become standard .NET exceptions, while the
                // service statuses from MetadataTooLarge onward map one-to-one to the
                // CloudSpatialErrorCode of the same name.
                case status.Failed: throw new InvalidOperationException(m);
                case status.ObjectDisposed: throw new ObjectDisposedException(m);
                case status.OutOfMemory: throw new OutOfMemoryException(m);
                case status.InvalidArgument: throw new ArgumentException(m);
                // The empty string is passed as both the parameter name and the message.
                case status.OutOfRange: throw new ArgumentOutOfRangeException(m, m);
                case status.NotImplemented: throw new NotImplementedException(m);
                case status.KeyNotFound: throw new KeyNotFoundException(m);
                case status.MetadataTooLarge: throw new CloudSpatialException(CloudSpatialErrorCode.MetadataTooLarge, m);
                case status.ApplicationNotAuthenticated: throw new CloudSpatialException(CloudSpatialErrorCode.ApplicationNotAuthenticated, m);
                case status.ApplicationNotAuthorized: throw new CloudSpatialException(CloudSpatialErrorCode.ApplicationNotAuthorized, m);
                case status.ConcurrencyViolation: throw new CloudSpatialException(CloudSpatialErrorCode.ConcurrencyViolation, m);
                case status.NotEnoughSpatialData: throw new CloudSpatialException(CloudSpatialErrorCode.NotEnoughSpatialData, m);
                case status.NoSpatialLocationHint: throw new CloudSpatialException(CloudSpatialErrorCode.NoSpatialLocationHint, m);
                case status.CannotConnectToServer: throw new CloudSpatialException(CloudSpatialErrorCode.CannotConnectToServer, m);
                case status.ServerError: throw new CloudSpatialException(CloudSpatialErrorCode.ServerError, m);
                case status.AlreadyAssociatedWithADifferentStore: throw new CloudSpatialException(CloudSpatialErrorCode.AlreadyAssociatedWithADifferentStore, m);
                case status.AlreadyExists: throw new CloudSpatialException(CloudSpatialErrorCode.AlreadyExists, m);
                case status.NoLocateCriteriaSpecified: throw new CloudSpatialException(CloudSpatialErrorCode.NoLocateCriteriaSpecified, m);
                case status.NoAccessTokenSpecified: throw new CloudSpatialException(CloudSpatialErrorCode.NoAccessTokenSpecified, m);
                case status.UnableToObtainAccessToken: throw new CloudSpatialException(CloudSpatialErrorCode.UnableToObtainAccessToken, m);
                case status.TooManyRequests: throw new CloudSpatialException(CloudSpatialErrorCode.TooManyRequests, m);
                case status.LocateCriteriaMissingRequiredValues: throw new CloudSpatialException(CloudSpatialErrorCode.LocateCriteriaMissingRequiredValues, m);
                case status.LocateCriteriaInConflict: throw new CloudSpatialException(CloudSpatialErrorCode.LocateCriteriaInConflict, m);
                case status.LocateCriteriaInvalid: throw new CloudSpatialException(CloudSpatialErrorCode.LocateCriteriaInvalid, m);
                case status.LocateCriteriaNotSupported: throw new CloudSpatialException(CloudSpatialErrorCode.LocateCriteriaNotSupported, m);
                case status.Unknown: throw new CloudSpatialException(CloudSpatialErrorCode.Unknown, m);
                case status.HttpTimeout: throw new CloudSpatialException(CloudSpatialErrorCode.HttpTimeout, m);
                case status.InvalidAnchorTransformRigidity: throw new CloudSpatialException(CloudSpatialErrorCode.InvalidAnchorTransformRigidity, m);
            }
        }
        /// <summary>
        /// The handle must be the object the failing call was made on, because the error details
        /// are fetched from it. Only non-OK statuses pay for that extra native call.
        /// </summary>
        internal static void CheckStatus(IntPtr handle, status value)
        {           
            if (value == status.OK) { return; }

            string message, requestCorrelationVector, responseCorrelationVector;
            status detailsStatus = NativeLibrary.ssc_get_error_details(handle, out message, out requestCorrelationVector, out responseCorrelationVector);
            // If fetching the details itself fails, the original status is dropped and a generic
            // InvalidOperationException is thrown instead.
            if (detailsStatus == status.Failed)
            {
                throw new InvalidOperationException("Unexpected error in exception handling.");
            }
            // Builds the text for the standard exception types. For example, message "Quota hit"
            // with request vector "abc" and no response vector gives "Quota hit. Request CV:
            // abc.". A details status other than OK or Failed gives a fixed fallback text with no
            // vectors appended.
            string m = detailsStatus == status.OK ? $"{message}." : "Exception thrown and an unexpected error in exception handling.";
            if (detailsStatus == status.OK)
            {
                if (!string.IsNullOrEmpty(requestCorrelationVector)) { m += $" Request CV: {requestCorrelationVector}."; }
                if (!string.IsNullOrEmpty(responseCorrelationVector)) { m += $" Response CV: {responseCorrelationVector}."; }
            }

            // As in the status-only overload, a status that is not listed falls out of the switch
            // and the method returns normally.
            switch (value)
            {
                case status.OK: return;
                case status.Failed: throw new InvalidOperationException(m);
                case status.ObjectDisposed: throw new ObjectDisposedException(m);
                case status.OutOfMemory: throw new OutOfMemoryException(m);
                case status.InvalidArgument: throw new ArgumentException(m);
                // The composed text is passed as the message, and the parameter name is left
                // empty.
                case status.OutOfRange: throw new ArgumentOutOfRangeException(string.Empty, m);
                case status.NotImplemented: throw new NotImplementedException(m);
                case status.KeyNotFound: throw new KeyNotFoundException(m);
                // Cloud exceptions get the raw message and both vectors as separate fields instead
                // of the composed text, so their Message has no CV suffix and never holds the
                // fallback text.
                case status.MetadataTooLarge: throw new CloudSpatialException(CloudSpatialErrorCode.MetadataTooLarge, message, requestCorrelationVector, responseCorrelationVector);
                case status.ApplicationNotAuthenticated: throw new CloudSpatialException(CloudSpatialErrorCode.ApplicationNotAuthenticated, message, requestCorrelationVector, responseCorrelationVector);
                case status.ApplicationNotAuthorized: throw new CloudSpatialException(CloudSpatialErrorCode.ApplicationNotAuthorized, message, requestCorrelationVector, responseCorrelationVector);
                case status.ConcurrencyViolation: throw new CloudSpatialException(CloudSpatialErrorCode.ConcurrencyViolation, message, requestCorrelationVector, responseCorrelationVector);
                case status.NotEnoughSpatialData: throw new CloudSpatialException(CloudSpatialErrorCode.NotEnoughSpatialData, message, requestCorrelationVector, responseCorrelationVector);
                case status.NoSpatialLocationHint: throw new CloudSpatialException(CloudSpatialErrorCode.NoSpatialLocationHint, message, requestCorrelationVector, responseCorrelationVector);
                case status.CannotConnectToServer: throw new CloudSpatialException(CloudSpatialErrorCode.CannotConnectToServer, message, requestCorrelationVector, responseCorrelationVector);
                case status.ServerError: throw new CloudSpatialException(CloudSpatialErrorCode.ServerError, message, requestCorrelationVector, responseCorrelationVector);
                case status.AlreadyAssociatedWithADifferentStore: throw new CloudSpatialException(CloudSpatialErrorCode.AlreadyAssociatedWithADifferentStore, message, requestCorrelationVector, responseCorrelationVector);
                case status.AlreadyExists: throw new CloudSpatialException(CloudSpatialErrorCode.AlreadyExists, message, requestCorrelationVector, responseCorrelationVector);
                case status.NoLocateCriteriaSpecified: throw new CloudSpatialException(CloudSpatialErrorCode.NoLocateCriteriaSpecified, message, requestCorrelationVector, responseCorrelationVector);
                case status.NoAccessTokenSpecified: throw new CloudSpatialException(CloudSpatialErrorCode.NoAccessTokenSpecified, message, requestCorrelationVector, responseCorrelationVector);
                case status.UnableToObtainAccessToken: throw new CloudSpatialException(CloudSpatialErrorCode.UnableToObtainAccessToken, message, requestCorrelationVector, responseCorrelationVector);
                case status.TooManyRequests: throw new CloudSpatialException(CloudSpatialErrorCode.TooManyRequests, message, requestCorrelationVector, responseCorrelationVector);
                case status.LocateCriteriaMissingRequiredValues: throw new CloudSpatialException(CloudSpatialErrorCode.LocateCriteriaMissingRequiredValues, message, requestCorrelationVector, responseCorrelationVector);
                case status.LocateCriteriaInConflict: throw new CloudSpatialException(CloudSpatialErrorCode.LocateCriteriaInConflict, message, requestCorrelationVector, responseCorrelationVector);
                case status.LocateCriteriaInvalid: throw new CloudSpatialException(CloudSpatialErrorCode.LocateCriteriaInvalid, message, requestCorrelationVector, responseCorrelationVector);
                case status.LocateCriteriaNotSupported: throw new CloudSpatialException(CloudSpatialErrorCode.LocateCriteriaNotSupported, message, requestCorrelationVector, responseCorrelationVector);
                case status.Unknown: throw new CloudSpatialException(CloudSpatialErrorCode.Unknown, message, requestCorrelationVector, responseCorrelationVector);
                case status.HttpTimeout: throw new CloudSpatialException(CloudSpatialErrorCode.HttpTimeout, message, requestCorrelationVector, responseCorrelationVector);
                case status.InvalidAnchorTransformRigidity: throw new CloudSpatialException(CloudSpatialErrorCode.InvalidAnchorTransformRigidity, message, requestCorrelationVector, responseCorrelationVector);
            }
        }
    }
}
