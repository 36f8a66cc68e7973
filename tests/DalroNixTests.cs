using DalroNix;
using Xunit;

public class DalroNixTests
{
    [Fact]
    public void TransactionRequestReachesServerAndResponseComesBackToClient()
    {
        // The DTM side: a server connection point registered with its info XML.
        ServerConnectionPointClass server = new ServerConnectionPointClass();
        string request = null;
        bool? closedFromOutside = null;
        server.OnTransactionRequest += (ref string data) => request = data;
        server.OnApplicationClosed += (ref bool dataChanged) => closedFromOutside = dataChanged;
        string connId = "";
        string serverInfo = "<dtm Label=\"LT1\"/>";
        server.Init(ref connId, ref serverInfo);
        Assert.NotEqual("", connId);

        // The Comtest side: a client connection point linked by that id.
        ClientConnectionPointClass client = new ClientConnectionPointClass();
        string response = null;
        bool connected = false;
        bool closeRequested = false;
        client.OnTransactionResponse += (ref string data) => response = data;
        client.OnConnectionStateChanged += (ref bool state) => connected = state;
        client.CloseAppllicationRequest += () => closeRequested = true;
        string id = connId;
        Assert.True(client.Init(ref id));
        Assert.Equal(serverInfo, id);

        string req = "<transaction Direction=\"up\"/>";
        client.TransactionRequest(ref req);
        Assert.Equal("<transaction Direction=\"up\"/>", request);

        string resp = "<transaction commStatus=\"0\"/>";
        server.TransactionResponse(ref resp);
        Assert.Equal("<transaction commStatus=\"0\"/>", response);

        bool state = true;
        server.ConnectionStateChanged(ref state);
        Assert.True(connected);

        bool dataChanged = true;
        client.ApplicationClosed(ref dataChanged);
        Assert.True(closedFromOutside);

        // Closing unlinks the server: the client is asked to close, and the id is gone.
        server.CloseApplication();
        Assert.True(closeRequested);
        request = null;
        client.TransactionRequest(ref req);
        Assert.Null(request);
        id = connId;
        Assert.False(client.Init(ref id));
    }

    [Fact]
    public void ClientLinksAgainAfterItsLastSubscriptionWasReleased()
    {
        // A client with no handlers of its own: closing the first server removes its last
        // subscription, which releases the connection point; linking a second server starts anew.
        ClientConnectionPointClass client = new ClientConnectionPointClass();
        string id = "";
        string info = "";
        ServerConnectionPointClass first = new ServerConnectionPointClass();
        first.Init(ref id, ref info);
        Assert.True(client.Init(ref id));
        first.CloseApplication();

        ServerConnectionPointClass second = new ServerConnectionPointClass();
        string request = null;
        second.OnTransactionRequest += (ref string data) => request = data;
        id = "";
        second.Init(ref id, ref info);
        Assert.True(client.Init(ref id));
        string req = "<transaction/>";
        client.TransactionRequest(ref req);
        Assert.Equal("<transaction/>", request);
    }
}
