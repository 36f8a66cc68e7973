namespace TemporaryInterfaces
{
	///<summary>
	///Hands request and channel events of a communication adapter to a debug viewer.
	///</summary>
	public interface IDebugInfoProvider
	{
		void NotifyDebugEvent(string reqEvent = "", string chnEvent = "");
	}
}
