namespace Communication.Enumerations
{
	/// <summary>
	/// States of one connection, in the order a connection passes them: idle is the start of a new
	/// connect request, connected the resting state between requests, prepareToBeDeleted the end.
	/// </summary>
	public enum ConnState
	{
		idle,
		connectTo,
		getSslInfo,
		sslRequired,
		singleSslCheck,
		keyChain,
		sslPskSource,
		authenticationResponse,
		pskUserEntry,
		authenticationfailed,
		sslStart,
		sslInit,
		sslFatalError,
		commError,
		connectFail,
		connectOK,
		connected,
		doTransaction,
		sendAlive,
		remoteClosing,
		localClosing,
		closing,
		closingCommServer,
		abort,
		prepareToBeDeleted,
	}

	/// <summary>
	/// States of the device scan: idle until a scan request is taken, then one UDP round per
	/// network adapter entry, then waiting for the TCP probes of legacy devices (Ethernet), or
	/// listening for advertisements (Bluetooth).
	/// </summary>
	public enum ScanState
	{
		idle,
		scanJobsRequested,
		scanBegin,
		nextNetworkAdapter,
		scanUdpBroadcastRequest,
		listeningForUdpResponse,
		waitForTcpFinish,
		listeningForAdvertisements,
		scanCompleted,
	}

	/// <summary>
	/// States of one found device while it is explored over TCP; ready and error are final.
	/// </summary>
	public enum ScanTcpState
	{
		idle,
		socketTryOpen,
		readVvoId,
		receiveVvoId,
		readVvoAplSlaveDiag,
		receiveVvoAplSlaveDiag,
		vvoClose,
		commError,
		error,
		ready,
	}

	/// <summary>
	/// Where the PSK of a connection is taken from; tried in this order.
	/// </summary>
	public enum PskSource
	{
		local,
		remote,
		user,
	}
}
