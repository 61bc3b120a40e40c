/*
 * WCF contracts: a client opens a required session through Init, and the service then pushes
 * messages and heartbeats back through the callback contract.
 */
using System;
using System.ServiceModel;

namespace Thoughtworks.SAOT.Object
{
	[ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof(IMessageSenderCallBack))]
	public interface IMessageSender
	{
		/// <summary>
		/// Init starts the session; being two-way, the client waits for its reply.
		/// </summary>
		[OperationContract(IsOneWay = false, IsInitiating = true, IsTerminating = false)]
		void Init();
	}
	[ServiceContract]
	public interface IMessageSenderCallBack
	{		
		/// <summary>
		/// One-way, so the service does not wait for the client to finish handling.
		/// </summary>
		[OperationContract(IsOneWay = true)]
		void SendMessage(Message message);
        [OperationContract(IsOneWay = true)]
        void SendHeartBeat();
	}

    [ServiceContract]
    public interface ISAOTService
    {
        [OperationContract]
        void DoWork();
    }
}
