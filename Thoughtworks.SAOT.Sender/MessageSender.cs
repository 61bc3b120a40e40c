using System;
using Thoughtworks.SAOT.Object;
using System.Timers;
using System.ServiceModel;


namespace Thoughtworks.SAOT.Sender
{
    /// <summary>
    /// One instance per client session; with Multiple concurrency, heartbeat and message callbacks
    /// may reach the same instance in parallel.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession,
        ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class MessageSender: IMessageSender
    {
        
        private IMessageSenderCallBack _CallBack = null;

        public MessageSender()
        {

        }
        #region IMessageSender Members

        /// <summary>
        /// Must be called inside a duplex operation so OperationContext.Current holds the callback;
        /// each extra call subscribes again and doubles delivery.
        /// </summary>
        public void Init()
        {
            _CallBack = OperationContext.Current.GetCallbackChannel<IMessageSenderCallBack>();
            EventEngine.MessageSending += new EventHandler<Message>(Tool_MessageSending);
            EventEngine.HeartBeatEvent += new EventHandler(Tool_HeartBeatEvent);
        }

        void Tool_HeartBeatEvent(object sender, EventArgs e)
        {
            try
            {
                _CallBack.SendHeartBeat();
            }
            catch (Exception w)
            {
                // A channel that is aborted, faulted, timed out or disposed ends the session, so both
                // subscriptions go; other failures keep them.
                if (w is CommunicationException || w is TimeoutException || w is ObjectDisposedException)
                {
                    // A new delegate with the same target and method compares equal, so this
                    // removes the existing subscriptions.
                    EventEngine.HeartBeatEvent -= new EventHandler(Tool_HeartBeatEvent);
                    EventEngine.MessageSending -= new EventHandler<Message>(Tool_MessageSending);
                }
            }
        }

        void Tool_MessageSending(object sender, Message e)
        {
            try
            {
                _CallBack.SendMessage(e);
            }
            catch (Exception w)
            {
                if (w is CommunicationException || w is TimeoutException || w is ObjectDisposedException)
                {
                    EventEngine.HeartBeatEvent -= new EventHandler(Tool_HeartBeatEvent);
                    EventEngine.MessageSending -= new EventHandler<Message>(Tool_MessageSending);
                }
            }
        }

        #endregion
    }
}
