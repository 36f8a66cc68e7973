/*
 * Declares the callback signatures through which an adapter reports to its host: release
 * readiness, connect, disconnect and transaction results with their connection state, aborts, scan
 * lists, progress, authentication requests and successful authentication. Most carry the invoke id
 * of the request they answer.
 */
using System;
using CommunicationComponentInterface.Data;
using CommunicationComponentInterface.Enumerations;

namespace CommunicationComponentInterface
{
	public delegate void ReleasePreparedEventHandler();

	public delegate void ConnectResponseEventHandler(string invokeId, Guid communicationReference, VvoConnectionState state, ConnectResponseData connectionInfo);

	public delegate void DisconnectResponseEventHandler(string invokeId, Guid communicationReference);

	public delegate void TransactionResponseEventHandler(string invokeId, Guid communicationReference, VvoConnectionState communicationStatus, TransactionResponseData data);

	public delegate void AbortEventHandler(Guid communicationReference, string reason);

	public delegate void DeviceScanResponseEventHandler(string invokeId, DeviceScanList deviceList);

	public delegate void ProgressEventHandler(string invokeId, string text, int percent, bool isRunning);

	/// <summary>
	/// Asks the host for a key or PIN; the answer comes back through AuthenticationDataResponse.
	/// </summary>
	public delegate void AuthenticationRequestEventHandler(string serialNumber, AuthenticationMethod method, int attemptsCount, string queryText, string defaultValue, int timeToNextAuthentication);

	/// <summary>
	/// Reports the password that worked, with the serial number and method it belongs to.
	/// </summary>
	public delegate void AuthenticationSuccess(string serialNumber, AuthenticationMethod method, string successfulPassword);
}
