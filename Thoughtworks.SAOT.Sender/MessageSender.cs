/*
 * Per-session WCF service that forwards EventEngine heartbeats and messages to the connected
 * client through its callback channel. Init captures the channel and subscribes the instance to
 * the static events. If a callback fails because the channel is dead, the handler unsubscribes
 * both events, which ends forwarding for that session.
 */
using System;
using Thoughtworks.SAOT.Object;
using System.Timers;
using System.ServiceModel;


namespace Thoughtworks.SAOT.Sender
{
    /// <summary>
    /// PerSession gives each client session its own instance and therefore its own callback
    /// channel.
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

        public void Init()
        {
            // Must run inside a service operation, since OperationContext.Current supplies the
            // channel; until Init runs, this instance receives no events.
            _CallBack = OperationContext.Current.GetCallbackChannel<IMessageSenderCallBack>();
            EventEngine.MessageSending += new EventHandler<Message>(EventEngine_MessageSending);
            EventEngine.HeartBeatEvent += new EventHandler(EventEngine_HeartBeatEvent);
        }

        void EventEngine_HeartBeatEvent(object sender, EventArgs e)
        {
            try
            {
                _CallBack.SendHeartBeat();
            }
            catch (Exception ex)
            {
                // A channel that is aborted, faulted, timed out or disposed ends the session, so both
                // subscriptions go; other failures keep them.
                if (ex is CommunicationException || ex is TimeoutException || ex is ObjectDisposedException)
                {
                    // A new delegate with the same target and method compares equal, so this
                    // removes the existing subscriptions.
                    EventEngine.HeartBeatEvent -= new EventHandler(EventEngine_HeartBeatEvent);
                    EventEngine.MessageSending -= new EventHandler<Message>(EventEngine_MessageSending);
                }
            }
        }

        void EventEngine_MessageSending(object sender, Message e)
        {
            try
            {
                // Called on whatever thread raised EventEngine.SendMessage, once for each
                // subscribed session.
                _CallBack.SendMessage(e);
            }
            catch (Exception ex)
            {
                // Same rule as the heartbeat handler: only channel-level failures unsubscribe.
                if (ex is CommunicationException || ex is TimeoutException || ex is ObjectDisposedException)
                {
                    EventEngine.HeartBeatEvent -= new EventHandler(EventEngine_HeartBeatEvent);
                    EventEngine.MessageSending -= new EventHandler<Message>(EventEngine_MessageSending);
                }
            }
        }

        #endregion
    }
}
